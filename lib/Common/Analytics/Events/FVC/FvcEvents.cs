using System;

namespace Analytics.Events.FVC
{
    /// <summary>
    /// A payment button was clicked: the pack's analytics name, the payment system ("PP", "FS",
    /// ...) and the offer type.
    /// </summary>
    public class ClickPaymentButtonEvent : AnalyticsEvent
    {
        public ClickPaymentButtonEvent(string pack, string paymentSystem, string offerType)
            : base((nameof(pack), pack), (nameof(paymentSystem), paymentSystem), (nameof(offerType), offerType))
        {
        }
    }

    /// <summary>
    /// A pack offer was shown, under the pack's analytics name.
    /// </summary>
    public class ShowPackOfferEvent : AnalyticsEvent
    {
        public ShowPackOfferEvent(string pack)
            : base((nameof(pack), pack))
        {
        }
    }

    /// <summary>
    /// The get-free-key (referral) link was pressed for the typed key.
    /// </summary>
    public class GetFreeKeyButtonPressedEvent : AnalyticsEvent
    {
        public GetFreeKeyButtonPressedEvent(string key)
            : base((nameof(key), key))
        {
        }
    }

    /// <summary>
    /// The FastSpring button of the Gold Pack discount (giraffe) offer was clicked.
    /// </summary>
    public class GiraffeGoldPackFastSpringClickEvent : AnalyticsEvent
    {
    }

    /// <summary>
    /// The PayPal button of the Gold Pack discount (giraffe) offer was clicked.
    /// </summary>
    public class GiraffeGoldPackPayPalClickEvent : AnalyticsEvent
    {
    }

    /// <summary>
    /// The FastSpring button of the Mp3 Pack discount (giraffe) offer was clicked.
    /// </summary>
    public class GiraffeMp3PackFastSpringClickEvent : AnalyticsEvent
    {
    }

    /// <summary>
    /// The PayPal button of the Mp3 Pack discount (giraffe) offer was clicked.
    /// </summary>
    public class GiraffeMp3PackPayPalClickEvent : AnalyticsEvent
    {
    }

    /// <summary>
    /// The FastSpring button of the Remove Branding discount (giraffe) offer was clicked.
    /// </summary>
    public class GiraffeRemoveBrandingFastSpringClickEvent : AnalyticsEvent
    {
    }

    /// <summary>
    /// The PayPal button of the Remove Branding discount (giraffe) offer was clicked.
    /// </summary>
    public class GiraffeRemoveBrandingPayPalClickEvent : AnalyticsEvent
    {
    }

    /// <summary>
    /// The FastSpring button of the Subtitles Pack discount (giraffe) offer was clicked.
    /// </summary>
    public class GiraffeSubtitlesPackFastSpringClickEvent : AnalyticsEvent
    {
    }

    /// <summary>
    /// The PayPal button of the Subtitles Pack discount (giraffe) offer was clicked.
    /// </summary>
    public class GiraffeSubtitlesPackPayPalClickEvent : AnalyticsEvent
    {
    }

    /// <summary>
    /// The FastSpring button of the Mp3 Pack one-year offer was clicked.
    /// </summary>
    public class Mp3PackFastSpringOneYearClickEvent : AnalyticsEvent
    {
    }

    /// <summary>
    /// The FastSpring button of the Mp3 Pack unlimited offer was clicked.
    /// </summary>
    public class Mp3PackFastSpringUnlimitedClickEvent : AnalyticsEvent
    {
    }

    /// <summary>
    /// The PayPal button of the Mp3 Pack one-year offer was clicked.
    /// </summary>
    public class Mp3PackPayPalOneYearClickEvent : AnalyticsEvent
    {
    }

    /// <summary>
    /// The PayPal button of the Mp3 Pack unlimited offer was clicked.
    /// </summary>
    public class Mp3PackPayPalUnlimitedClickEvent : AnalyticsEvent
    {
    }

    /// <summary>
    /// The FastSpring button of the Subtitles Pack one-year offer was clicked.
    /// </summary>
    public class SubtitlesPackFastSpringOneYearClickEvent : AnalyticsEvent
    {
    }

    /// <summary>
    /// The FastSpring button of the Subtitles Pack unlimited offer was clicked.
    /// </summary>
    public class SubtitlesPackFastSpringUnlimitedClickEvent : AnalyticsEvent
    {
    }

    /// <summary>
    /// The PayPal button of the Subtitles Pack one-year offer was clicked.
    /// </summary>
    public class SubtitlesPackPayPalOneYearClickEvent : AnalyticsEvent
    {
    }

    /// <summary>
    /// The PayPal button of the Subtitles Pack unlimited offer was clicked.
    /// </summary>
    public class SubtitlesPackPayPalUnlimitedClickEvent : AnalyticsEvent
    {
    }

    /// <summary>
    /// The server refused to reactivate a key on this PC.
    /// </summary>
    public class ReactivateKeyFailedEvent : AnalyticsEvent
    {
    }

    /// <summary>
    /// The reactivate-key option was offered for a typed key.
    /// </summary>
    public class ReactivateKeyShowEvent : AnalyticsEvent
    {
    }

    /// <summary>
    /// A key was reactivated on this PC.
    /// </summary>
    public class ReactivateKeySuccessEvent : AnalyticsEvent
    {
    }

    /// <summary>
    /// The Gold Pack wizard was shown from a source without its own event.
    /// </summary>
    public class GoldPackShowWizardEvent : AnalyticsEvent
    {
        public GoldPackShowWizardEvent(Guid wizardSessionId)
            : base((nameof(wizardSessionId), wizardSessionId))
        {
        }
    }

    /// <summary>
    /// The Gold Pack wizard was shown from an ad.
    /// </summary>
    public class GoldPackShowWizardFromAdsEvent : AnalyticsEvent
    {
        public GoldPackShowWizardFromAdsEvent(Guid wizardSessionId)
            : base((nameof(wizardSessionId), wizardSessionId))
        {
        }
    }

    /// <summary>
    /// The Gold Pack wizard was shown from a conversion.
    /// </summary>
    public class GoldPackShowWizardFromConversionEvent : AnalyticsEvent
    {
        public GoldPackShowWizardFromConversionEvent(Guid wizardSessionId)
            : base((nameof(wizardSessionId), wizardSessionId))
        {
        }
    }

    /// <summary>
    /// The Gold Pack wizard was shown from the custom watermark setting.
    /// </summary>
    public class GoldPackShowWizardFromCustomWatermarkEvent : AnalyticsEvent
    {
        public GoldPackShowWizardFromCustomWatermarkEvent(Guid wizardSessionId)
            : base((nameof(wizardSessionId), wizardSessionId))
        {
        }
    }

    /// <summary>
    /// The Gold Pack wizard was shown from the DVD output.
    /// </summary>
    public class GoldPackShowWizardFromDvdEvent : AnalyticsEvent
    {
        public GoldPackShowWizardFromDvdEvent(Guid wizardSessionId)
            : base((nameof(wizardSessionId), wizardSessionId))
        {
        }
    }

    /// <summary>
    /// The Gold Pack wizard was shown from the menu.
    /// </summary>
    public class GoldPackShowWizardFromMenuEvent : AnalyticsEvent
    {
        public GoldPackShowWizardFromMenuEvent(Guid wizardSessionId)
            : base((nameof(wizardSessionId), wizardSessionId))
        {
        }
    }

    /// <summary>
    /// The FastSpring button of the Mega Pack one-year offer was clicked in a wizard session.
    /// </summary>
    public class MegaPackFastSpringOneYearClickEvent : AnalyticsEvent
    {
        public MegaPackFastSpringOneYearClickEvent(Guid wizardSessionId)
            : base((nameof(wizardSessionId), wizardSessionId))
        {
        }
    }

    /// <summary>
    /// The FastSpring button of the Mega Pack unlimited offer was clicked in a wizard session.
    /// </summary>
    public class MegaPackFastSpringUnlimitedClickEvent : AnalyticsEvent
    {
        public MegaPackFastSpringUnlimitedClickEvent(Guid wizardSessionId)
            : base((nameof(wizardSessionId), wizardSessionId))
        {
        }
    }

    /// <summary>
    /// The PayPal button of the Mega Pack one-year offer was clicked in a wizard session.
    /// </summary>
    public class MegaPackPayPalOneYearClickEvent : AnalyticsEvent
    {
        public MegaPackPayPalOneYearClickEvent(Guid wizardSessionId)
            : base((nameof(wizardSessionId), wizardSessionId))
        {
        }
    }

    /// <summary>
    /// The PayPal button of the Mega Pack unlimited offer was clicked in a wizard session.
    /// </summary>
    public class MegaPackPayPalUnlimitedClickEvent : AnalyticsEvent
    {
        public MegaPackPayPalUnlimitedClickEvent(Guid wizardSessionId)
            : base((nameof(wizardSessionId), wizardSessionId))
        {
        }
    }

    /// <summary>
    /// The Mega Pack wizard was shown from a source without its own event.
    /// </summary>
    public class MegaPackShowWizardEvent : AnalyticsEvent
    {
        public MegaPackShowWizardEvent(Guid wizardSessionId)
            : base((nameof(wizardSessionId), wizardSessionId))
        {
        }
    }

    /// <summary>
    /// The Mega Pack wizard was shown from an ad.
    /// </summary>
    public class MegaPackShowWizardFromAdsEvent : AnalyticsEvent
    {
        public MegaPackShowWizardFromAdsEvent(Guid wizardSessionId)
            : base((nameof(wizardSessionId), wizardSessionId))
        {
        }
    }

    /// <summary>
    /// The Mega Pack wizard was shown from the menu.
    /// </summary>
    public class MegaPackShowWizardFromMenuEvent : AnalyticsEvent
    {
        public MegaPackShowWizardFromMenuEvent(Guid wizardSessionId)
            : base((nameof(wizardSessionId), wizardSessionId))
        {
        }
    }

    /// <summary>
    /// The Gold Pack discount (giraffe) form was shown in a wizard session.
    /// </summary>
    public class GiraffeGoldPackShowFormEvent : AnalyticsEvent
    {
        public GiraffeGoldPackShowFormEvent(Guid wizardSessionId)
            : base((nameof(wizardSessionId), wizardSessionId))
        {
        }
    }

    /// <summary>
    /// The Mp3 Pack discount (giraffe) form was shown in a wizard session.
    /// </summary>
    public class GiraffeMp3PackShowFormEvent : AnalyticsEvent
    {
        public GiraffeMp3PackShowFormEvent(Guid wizardSessionId)
            : base((nameof(wizardSessionId), wizardSessionId))
        {
        }
    }

    /// <summary>
    /// The Remove Branding Pack discount (giraffe) form was shown in a wizard session.
    /// </summary>
    public class GiraffeRemoveBrandingPackShowFormEvent : AnalyticsEvent
    {
        public GiraffeRemoveBrandingPackShowFormEvent(Guid wizardSessionId)
            : base((nameof(wizardSessionId), wizardSessionId))
        {
        }
    }

    /// <summary>
    /// The Subtitles Pack discount (giraffe) form was shown in a wizard session.
    /// </summary>
    public class GiraffeSubtitlesPackShowFormEvent : AnalyticsEvent
    {
        public GiraffeSubtitlesPackShowFormEvent(Guid wizardSessionId)
            : base((nameof(wizardSessionId), wizardSessionId))
        {
        }
    }

    /// <summary>
    /// The Web Pack discount (giraffe) form was shown in a wizard session.
    /// </summary>
    public class GiraffeWebPackShowFormEvent : AnalyticsEvent
    {
        public GiraffeWebPackShowFormEvent(Guid wizardSessionId)
            : base((nameof(wizardSessionId), wizardSessionId))
        {
        }
    }

    /// <summary>
    /// The Remove Branding Pack purchase form was shown in a wizard session.
    /// </summary>
    public class RemoveBrandingPackShowPurchaseFormEvent : AnalyticsEvent
    {
        public RemoveBrandingPackShowPurchaseFormEvent(Guid wizardSessionId)
            : base((nameof(wizardSessionId), wizardSessionId))
        {
        }
    }

    /// <summary>
    /// The Remove Branding Pack wizard was shown from the menu (or after a conversion).
    /// </summary>
    public class RemoveBrandingPackShowWizardFromMenuEvent : AnalyticsEvent
    {
        public RemoveBrandingPackShowWizardFromMenuEvent(Guid wizardSessionId)
            : base((nameof(wizardSessionId), wizardSessionId))
        {
        }
    }

    /// <summary>
    /// The Remove Branding Pack wizard was shown from the output properties (or a popup
    /// notification).
    /// </summary>
    public class RemoveBrandingPackShowWizardFromOutputProperties : AnalyticsEvent
    {
        public RemoveBrandingPackShowWizardFromOutputProperties(Guid wizardSessionId)
            : base((nameof(wizardSessionId), wizardSessionId))
        {
        }
    }

    /// <summary>
    /// The Subtitles Pack wizard was shown from a source without its own event.
    /// </summary>
    public class SubtitlesPackShowWizardEvent : AnalyticsEvent
    {
        public SubtitlesPackShowWizardEvent(Guid wizardSessionId)
            : base((nameof(wizardSessionId), wizardSessionId))
        {
        }
    }

    /// <summary>
    /// The Subtitles Pack wizard was shown from an ad.
    /// </summary>
    public class SubtitlesPackShowWizardFromAdsEvent : AnalyticsEvent
    {
        public SubtitlesPackShowWizardFromAdsEvent(Guid wizardSessionId)
            : base((nameof(wizardSessionId), wizardSessionId))
        {
        }
    }

    /// <summary>
    /// The Subtitles Pack wizard was shown from a conversion.
    /// </summary>
    public class SubtitlesPackShowWizardFromConversionEvent : AnalyticsEvent
    {
        public SubtitlesPackShowWizardFromConversionEvent(Guid wizardSessionId)
            : base((nameof(wizardSessionId), wizardSessionId))
        {
        }
    }

    /// <summary>
    /// The Subtitles Pack wizard was shown from the editor.
    /// </summary>
    public class SubtitlesPackShowWizardFromEditorEvent : AnalyticsEvent
    {
        public SubtitlesPackShowWizardFromEditorEvent(Guid wizardSessionId)
            : base((nameof(wizardSessionId), wizardSessionId))
        {
        }
    }

    /// <summary>
    /// The Subtitles Pack wizard was shown from the main window.
    /// </summary>
    public class SubtitlesPackShowWizardFromMainWindowEvent : AnalyticsEvent
    {
        public SubtitlesPackShowWizardFromMainWindowEvent(Guid wizardSessionId)
            : base((nameof(wizardSessionId), wizardSessionId))
        {
        }
    }

    /// <summary>
    /// The Subtitles Pack wizard was shown from the menu.
    /// </summary>
    public class SubtitlesPackShowWizardFromMenuEvent : AnalyticsEvent
    {
        public SubtitlesPackShowWizardFromMenuEvent(Guid wizardSessionId)
            : base((nameof(wizardSessionId), wizardSessionId))
        {
        }
    }

    /// <summary>
    /// The Web Pack offer was shown in a wizard session.
    /// </summary>
    public class WebPackShowOfferEvent : AnalyticsEvent
    {
        public WebPackShowOfferEvent(Guid wizardSessionId)
            : base((nameof(wizardSessionId), wizardSessionId))
        {
        }
    }

    /// <summary>
    /// The Super Sale offer was shown in a wizard session.
    /// </summary>
    public class SuperSalePackShowOfferEvent : AnalyticsEvent
    {
        public SuperSalePackShowOfferEvent(Guid wizardSessionId)
            : base((nameof(wizardSessionId), wizardSessionId))
        {
        }
    }

    /// <summary>
    /// The FastSpring button of the Gold Pack one-year offer was clicked; tells whether the wizard
    /// came from the custom watermark setting.
    /// </summary>
    public class GoldPackFastSpringOneYearClickEvent : AnalyticsEvent
    {
        public GoldPackFastSpringOneYearClickEvent(bool fromCustomWatermark)
            : base((nameof(fromCustomWatermark), fromCustomWatermark))
        {
        }
    }

    /// <summary>
    /// The FastSpring button of the Gold Pack unlimited offer was clicked; tells whether the wizard
    /// came from the custom watermark setting.
    /// </summary>
    public class GoldPackFastSpringUnlimitedClickEvent : AnalyticsEvent
    {
        public GoldPackFastSpringUnlimitedClickEvent(bool fromCustomWatermark)
            : base((nameof(fromCustomWatermark), fromCustomWatermark))
        {
        }
    }

    /// <summary>
    /// The PayPal button of the Gold Pack one-year offer was clicked; tells whether the wizard came
    /// from the custom watermark setting.
    /// </summary>
    public class GoldPackPayPalOneYearClickEvent : AnalyticsEvent
    {
        public GoldPackPayPalOneYearClickEvent(bool fromCustomWatermark)
            : base((nameof(fromCustomWatermark), fromCustomWatermark))
        {
        }
    }

    /// <summary>
    /// The PayPal button of the Gold Pack unlimited offer was clicked; tells whether the wizard
    /// came from the custom watermark setting.
    /// </summary>
    public class GoldPackPayPalUnlimitedClickEvent : AnalyticsEvent
    {
        public GoldPackPayPalUnlimitedClickEvent(bool fromCustomWatermark)
            : base((nameof(fromCustomWatermark), fromCustomWatermark))
        {
        }
    }

    /// <summary>
    /// The FastSpring button of the Remove Branding one-year offer was clicked at the given price.
    /// </summary>
    public class RemoveBrandingFastSpringOneYearClickEvent : AnalyticsEvent
    {
        public RemoveBrandingFastSpringOneYearClickEvent(double price)
            : base((nameof(price), price))
        {
        }
    }

    /// <summary>
    /// The FastSpring button of the Remove Branding unlimited offer was clicked at the given price.
    /// </summary>
    public class RemoveBrandingFastSpringUnlimitedClickEvent : AnalyticsEvent
    {
        public RemoveBrandingFastSpringUnlimitedClickEvent(double price)
            : base((nameof(price), price))
        {
        }
    }

    /// <summary>
    /// The PayPal button of the Remove Branding one-year offer was clicked at the given price.
    /// </summary>
    public class RemoveBrandingPayPalOneYearClickEvent : AnalyticsEvent
    {
        public RemoveBrandingPayPalOneYearClickEvent(double price)
            : base((nameof(price), price))
        {
        }
    }

    /// <summary>
    /// The PayPal button of the Remove Branding unlimited offer was clicked at the given price.
    /// </summary>
    public class RemoveBrandingPayPalUnlimitedClickEvent : AnalyticsEvent
    {
        public RemoveBrandingPayPalUnlimitedClickEvent(double price)
            : base((nameof(price), price))
        {
        }
    }

    /// <summary>
    /// A Remove Branding payment button was clicked: payment system, offer type and the form source
    /// the wizard came from.
    /// </summary>
    public class RemoveBrandingPaymentSystemClickEvent : AnalyticsEvent
    {
        public RemoveBrandingPaymentSystemClickEvent(string paymentSystem, string offerType, string formSource)
            : base((nameof(paymentSystem), paymentSystem), (nameof(offerType), offerType), (nameof(formSource), formSource))
        {
        }
    }

    /// <summary>
    /// The FastSpring button of the Web Pack discount (giraffe) offer was clicked in a wizard
    /// session, with the offer type.
    /// </summary>
    public class GiraffeWebPackFastspringClickEvent : AnalyticsEvent
    {
        public GiraffeWebPackFastspringClickEvent(Guid wizardSessionId, string offerType)
            : base((nameof(wizardSessionId), wizardSessionId), (nameof(offerType), offerType))
        {
        }
    }

    /// <summary>
    /// The PayPal button of the Web Pack discount (giraffe) offer was clicked in a wizard session,
    /// with the offer type.
    /// </summary>
    public class GiraffeWebPackPayPalClickEvent : AnalyticsEvent
    {
        public GiraffeWebPackPayPalClickEvent(Guid wizardSessionId, string offerType)
            : base((nameof(wizardSessionId), wizardSessionId), (nameof(offerType), offerType))
        {
        }
    }

    /// <summary>
    /// The FastSpring button of the Web Pack offer was clicked in a wizard session, with the offer
    /// type.
    /// </summary>
    public class WebPackFastspringClickEvent : AnalyticsEvent
    {
        public WebPackFastspringClickEvent(Guid wizardSessionId, string offerType)
            : base((nameof(wizardSessionId), wizardSessionId), (nameof(offerType), offerType))
        {
        }
    }

    /// <summary>
    /// The PayPal button of the Web Pack offer was clicked in a wizard session, with the offer
    /// type.
    /// </summary>
    public class WebPackPayPalClickEvent : AnalyticsEvent
    {
        public WebPackPayPalClickEvent(Guid wizardSessionId, string offerType)
            : base((nameof(wizardSessionId), wizardSessionId), (nameof(offerType), offerType))
        {
        }
    }

    /// <summary>
    /// A Super Sale payment button was clicked, with the payment system ("paypal", "card").
    /// </summary>
    public class SuperSalePaymentButtonClickEvent : AnalyticsEvent
    {
        public SuperSalePaymentButtonClickEvent(string paymentSystem)
            : base((nameof(paymentSystem), paymentSystem))
        {
        }
    }
}
