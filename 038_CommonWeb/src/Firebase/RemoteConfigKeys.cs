namespace Common.Web.Firebase;

/// <summary>
/// Key constants used to read Remote Config values.
/// </summary>
public static class RemoteConfigKeys
{
    /// <summary>Remote Config key of the Referral Program feature flag.</summary>
    public const string EnableReferralProgram = "enable_referral_program";

    /// <summary>Remote Config key of the onboarding questionnaire content JSON.</summary>
    public const string OnboardingSurveyKey = "onboarding_survey";
}
