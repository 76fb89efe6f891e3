/*
 * Provides an immutable set of texts shown while a key is validated. The texts are either all
 * passed in explicitly or, through the one-argument constructor, taken from resources with only
 * the success text supplied. Unlike the already-have-key provider, the thank-you text is returned
 * as given, with no placeholder substitution.
 */
namespace Monetization.Services.TextProviders
{
	using Resources;

	public class KeyValidationTextProvider : IKeyValidationTextProvider
	{
		public KeyValidationTextProvider(
			string keyInstructionsText,
			string thankYouText,
			string illegalKeyText,
			string hasAlreadyBeenActivatedText,
			string hasAlreadyInstalledOnCurrentPcText,
			string unsuccessfulCaseHandlingInstructionsText,
			string enterKeyOrEmailText,
			string keyHasExpiredText)
		{
			KeyInstructionsText = keyInstructionsText;
			ThankYouText = thankYouText;
			IllegalKeyText = illegalKeyText;
			HasAlreadyBeenActivatedText = hasAlreadyBeenActivatedText;
			HasAlreadyInstalledOnCurrentPcText = hasAlreadyInstalledOnCurrentPcText;
			UnsuccessfulCaseHandlingInstructionsText = unsuccessfulCaseHandlingInstructionsText;
			EnterKeyOrEmailText = enterKeyOrEmailText;
			KeyHasExpiredText = keyHasExpiredText;
		}

		/// <summary>
		/// Defaults come from resources. The empty-key message becomes the key instructions,
		/// validKeyMessage becomes the thank-you text, and the installed-on-current-PC text is left
		/// empty, so that case shows no message.
		/// </summary>
		public KeyValidationTextProvider(string validKeyMessage)
			: this(
				Monetization.EmptyKeyMessage,
				validKeyMessage,
				Monetization.IllegalKeyMessage,
				Monetization.AlreadyActivatedKeyMessage,
				string.Empty,
				Monetization.UnsuccessfulCaseHandlingInstructionsMessage,
				Monetization.EnterKeyOrEmailMessage,
				Monetization.KeyHasExpiredText)
		{
		}

		public string KeyInstructionsText
		{
			get;
		}

		public string ThankYouText
		{
			get;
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
