// The menus' widgets: the pause and options screens, the dialog, the text and unlock overlays, the letterboxes, the player
// message line, and the launch screen's options and gem-cheat buttons.
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host
{
    public static partial class Content
    {
        // The languages the game ships: its language source ("I2Languages", names only, no terms) and the options' dropdown list them.
        static readonly string[] Languages = { "English", "French" };

        static Object BuildLanguageSource()
        {
            LanguageSourceAsset source = ScriptableObject.CreateInstance<LanguageSourceAsset>();
            source.mSource.languages.AddRange(Languages);
            return source;
        }

        static partial void MenuScene_Menus(UIManager manager, GameObject ui)
        {
            UIScreen_Launch launch = manager.screen_launch;
            GameObject lg = launch.gameObject;
            UI_ScreenOptions options = manager.screen_Options;
            GameObject og = options.gameObject;
            Btn("BTN_Options", lg, () => og.SetActive(true));
            for (int i = 0; i < 4; i++)
            {
                int index = i;
                Btn("BTN_Gems" + i, lg, () => launch.OnDoGemsCheatButton(index));
            }

            UIScreen_Pause pause = manager.screen_Paused;
            GameObject pg = pause.gameObject;
            Btn("BTN_Resume", pg, pause.OnBTN_Resume);
            Btn("BTN_Restart", pg, pause.OnBTN_Restart);
            pause.btn_MainMenu = Btn("BTN_MainMenu", pg, pause.OnBTN_MainMenu);
            pause.btn_ExitGame = Btn("BTN_ExitGame", pg, pause.OnBTN_Exit);
            Btn("BTN_BugReport", pg, pause.onBTN_BugReport);
            Btn("BTN_Options", pg, () => og.SetActive(true));
            pause.btn_reset = Child("Reset", pg);
            pause.btn_StartRecording = Btn("BTN_Record", pg, pause.OnBTN_Record);
            pause.btn_StartBroadcasting = Btn("BTN_Broadcast", pg, pause.OnBTN_Broadcast);

            Slider Volume(string name, UnityAction<float> onChange)
            {
                Slider slider = Child(name, og).AddComponent<Slider>();
                slider.maxValue = 100;
                slider.onValueChanged.AddListener(onChange);
                return slider;
            }
            options.sfxVol = Volume("SFXVolume", options.onFXVol);
            options.MusicVol = Volume("MusicVolume", options.onMusicVol);
            GameObject fullscreen = Child("Fullscreen", og);
            fullscreen.AddComponent<Toggle>();
            fullscreen.AddComponent<UI_SetFullscreen>();
            GameObject resolution = Child("Resolution", og);
            resolution.AddComponent<Dropdown>();
            resolution.AddComponent<UI_SetResolutionDropdown>();
            options.standaloneOptions = new[] { fullscreen, resolution };
            GameObject language = Child("Language", og);
            language.AddComponent<Dropdown>().AddOptions(new List<string>(Languages));
            language.AddComponent<UI_SetLanguage>();
            options.resetLabel = Label("Label", Btn("BTN_Reset", og, options.OnBTN_Reset));
            options.openLogDirBtn = Btn("BTN_OpenLogDir", og, options.OnBTN_OpenLogDir);
            Btn("BTN_CloseOptions", og, () => og.SetActive(false));

            UIScreen_Dialog dialog = manager.screen_Dialog;
            dialog.mRoot = dialog.gameObject;
            dialog.mMessage = Label("Message", dialog.mRoot);
            dialog.mButton = Btn("BTN_OK", dialog.mRoot, dialog.BTN_OK);

            UIScreen_TextOverlay text = manager.screen_TextOverlay;
            text.label = Label("Text", text.gameObject);
            Btn("BTN_CloseText", text.gameObject, text.Dismiss);

            UIScreen_UnlockOverlay unlock = manager.screen_UnlockOverlay;
            GameObject ug = unlock.gameObject;
            unlock.headerLabel = Label("Header", ug);
            unlock.contentLabel = Label("Content", ug);
            unlock.descriptionLabel = Label("Description", ug);
            unlock.previewRoot = Child("Preview", ug).transform;
            Btn("BTN_CloseUnlock", ug, unlock.Dismiss);

            UIScreen_Letterboxes bars = Child("Letterboxes", ui).AddComponent<UIScreen_Letterboxes>();
            bars.letterboxTop = Child("Top", bars.gameObject).AddComponent<RectTransform>();
            bars.letterboxBottom = Child("Bottom", bars.gameObject).AddComponent<RectTransform>();

            GameObject message = Child("PlayerMessage", ui);
            message.AddComponent<CanvasGroup>();
            message.AddComponent<UI_PlayerMessage>().myLabel = Label("Text", message);
        }
    }
}
