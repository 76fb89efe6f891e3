/*
 * Result of a reactivation attempt: a success flag, a wait in days and a message.
 */
namespace Monetization.Model
{
    public class ReactivateResponse
    {
        public bool IsSuccess { get; set; }
        public int DaysBeforeNextActivation { get; set; }
        public string Message { get; set; }
    }
}
