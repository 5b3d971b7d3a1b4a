// Stand-in for the publisher SDK's personal-privacy settings window (ByteDance.Union.PersonalPrivacySetting):
// opening raises OnShow, closing (host side: ClosePersonalPrivacySettingsWindow, the player's close) raises OnClose.
using System;

namespace ByteDance.Union.PersonalPrivacySetting
{
    public class LGPersonalPrivacySettingService : Singeton<LGPersonalPrivacySettingService>
    {
        public event Action OnShow;
        public event Action OnClose;

        public bool IsShowing { get; private set; }

        public void OpenPersonalPrivacySettingsWindow()
        {
            IsShowing = true;
            OnShow?.Invoke();
        }

        public void ClosePersonalPrivacySettingsWindow()
        {
            IsShowing = false;
            OnClose?.Invoke();
        }
    }
}
