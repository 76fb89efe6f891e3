using System;

namespace Common.Interfaces
{
    /// <summary>
    /// Reads the system clock.
    /// </summary>
    public class DateTimeProvider : IDateTimeProvider
    {
        public DateTime Now => DateTime.Now;
    }
}
