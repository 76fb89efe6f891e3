/*
 * Holds fixed texts for the already-have-key flow and also serves as a key validation text source.
 * The constructor sets every text except PackName, which is settable and is substituted into the
 * thank-you text each time it is read.
 */
namespace Monetization.Services.TextProviders
{
	public class AlreadyHaveKeyTextProvider : IAlreadyHaveKeyTextProvider, IKeyValidationTextProvider
	{
		/// <summary>
		/// Raw template kept private, because ThankYouText fills in the pack name before exposing
		/// it.
		/// </summary>
		private readonly string _thankYouText;

		public AlreadyHaveKeyTextProvider(
			string title,
			string keyInstructionsText,
			string thankYouText,
			string illegalKeyText,
			string hasAlreadyBeenActivatedText,
			string hasAlreadInstalledOnCurrentPcText,
			string unsuccessfulCaseHandlingInstructionsText,
			string enterKeyOrEmailText,
			string keyHasExpiredText)
		{
			Title = title;
			KeyInstructionsText = keyInstructionsText;
			_thankYouText = thankYouText;
			IllegalKeyText = illegalKeyText;
			HasAlreadyBeenActivatedText = hasAlreadyBeenActivatedText;
			HasAlreadyInstalledOnCurrentPcText = hasAlreadInstalledOnCurrentPcText;
			UnsuccessfulCaseHandlingInstructionsText = unsuccessfulCaseHandlingInstructionsText;
			EnterKeyOrEmailText = enterKeyOrEmailText;
			KeyHasExpiredText = keyHasExpiredText;
		}

		/// <summary>
		/// Null until assigned. Replacing with a null string removes the placeholder entirely.
		/// </summary>
		public string PackName
		{
			get;
			set;
		}

		public string Title
		{
			get;
		}

		public string KeyInstructionsText
		{
			get;
		}

		public string ThankYouText
		{
			get
			{
				// For example, the template "Thanks for %PackName%" with PackName "Gold" gives
				// "Thanks for Gold". Matching is ordinal and case-sensitive.
				return _thankYouText.Replace("%PackName%", PackName);
			}
		}

		public string IllegalKeyText
		{
			get;
		}

		public string HasAlreadyBeenActivatedText
		{
			get;
		}

		public string HasAlreadyInstalledOnCurrentPcText
		{
			get;
		}

		public string UnsuccessfulCaseHandlingInstructionsText
		{
			get;
		}

		public string EnterKeyOrEmailText
		{
			get;
		}

		public string KeyHasExpiredText
		{
			get;
		}
	}
}
