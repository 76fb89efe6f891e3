/*
 * Records when a key was last activated. It takes no argument, so the implementation supplies the
 * time.
 */
namespace Monetization.Services
{
	public interface ILastKeyActivationInfoSetter
    {
		void SetLastKeyActivationTime();
	}
}
