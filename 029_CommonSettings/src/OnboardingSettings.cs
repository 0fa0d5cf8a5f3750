/*
 * Serializable onboarding state: a list of user id strings plus a nested checklist of completed
 * step names and a completion flag, with constructors giving empty lists so a new instance has no
 * null members.
 */
using System;
using System.Collections.Generic;

namespace Common.Settings
{
    [Serializable]
    public class OnboardingSettings
    {
        public List<string> QualificationShownUserIds { get; set; }
        public ChecklistSettings ChecklistSettings { get; set; }
        public OnboardingSettings()
        {
            QualificationShownUserIds = new List<string>();
            ChecklistSettings = new ChecklistSettings();
            
        }
    }


    [Serializable]
    public class ChecklistSettings
    {

        /// <summary>
        /// Set independently of CompletedSteps; nothing here derives it from the step list.
        /// </summary>
        public bool IsChecklistCompleted { set; get; }

        public List<string> CompletedSteps { set; get; }

        public ChecklistSettings()
        {
            CompletedSteps = new List<string>();
            IsChecklistCompleted = false;
        }


    }
}
