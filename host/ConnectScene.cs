// The start screen: the persistent sound player and Facebook controller, the start button with its
// progress bar, the GlobalScript object that the start button turns on, the sound settings drawer and
// the update popup; the Facebook parts come from FacebookUi.
using System;
using UnityEngine;
using UnityEngine.UI;
using static Host.Kit;

namespace Host
{
    /// <summary>
    /// Builds the start scene's objects in code and links them. It makes the camera, the
    /// SoundManager and the canvas, then the inactive GlobalScript object, then the progress bar,
    /// sound drawer and Fade objects that SplashStartGame receives as fields. Then it adds the
    /// update popup with its UpdateHandler. Last, FacebookUi.Connect adds its parts onto the
    /// FacebookButton object made here. Each button reaches its behaviour through a listener that
    /// names the target method as a string.
    /// </summary>
    public static class ConnectScene
    {
        public static void Build()
        {
            Add<Camera>(Obj("Main Camera")).tag = "MainCamera";
            Sound();
            var canvas = Ui("Canvas").transform;
            Add<Canvas>(canvas.gameObject);

            var globalObj = Obj("GlobalScript");
            // The object is switched off before GlobalScript is added, so that component's Awake
            // waits until something turns the object on.
            globalObj.SetActive(false);
            Add<GlobalScript>(globalObj);

            var progressBG = Image("ProgressBG", canvas).gameObject;
            var bar = Image("ProgressBar", canvas);
            // A Filled image draws only the share given by fillAmount, and that is how the bar
            // shows progress.
            bar.type = UnityEngine.UI.Image.Type.Filled;
            var settings = Ui("SoundSettings", canvas);
            var soundAnim = Hidden(Anim(settings, Clip("show"), Clip("hide")));
            var muteSound = Image("MuteSound", settings.transform, "mute").gameObject;
            var muteMusic = Image("MuteMusic", settings.transform, "mute").gameObject;
            var fbbtn = Ui("FacebookButton", canvas);

            // The button is made with no target. Its StartGame listener is added once
            // SplashStartGame exists on this same object.
            var play = Button("Play", canvas, null, null);
            var start = Add<SplashStartGame>(play.gameObject, new
            {
                fbbtn, globalObj, progressBar = bar.gameObject, progressBG, muteSound, muteMusic, soundAnim, bar,
                fadeAnim = Anim(Ui("Fade", canvas)),
                clickNormal = SFX.NORMALCLICK, clickNormal2 = SFX.NORMALCLICK, EnvMusic = MFX.MAPENV
            });
            play.onClick.AddPersistentListener(start, "StartGame");
            // Settings, Sound and Music all call the one SplashStartGame, so the drawer and both
            // mute toggles work on that single component.
            Button("Settings", canvas, start, "ToggleSoundSettings");
            Button("Sound", settings.transform, start, "ToggleMuteSound");
            Button("Music", settings.transform, start, "ToggleMuteMusic");

            var update = Ui("UpdatePopup", canvas);
            // The popup starts invisible by scale zero rather than by being switched off, so the
            // object holding UpdateHandler stays active.
            update.transform.localScale = Vector3.zero;
            var updater = Add<UpdateHandler>(update, new { VersionCode = Label("VersionCode", update.transform), versionNote = Label("VersionNote", update.transform) });
            Button("Update", update.transform, updater, "UpdateVersion");
            Button("Cancel", update.transform, updater, "Cancel");

            // FacebookUi gets fbbtn, so its picture, image, button and FBinHome go onto the object
            // made above rather than onto a new one.
            FacebookUi.Connect(canvas, fbbtn);
        }

        /// <summary>The persistent sound player: a clip for every effect and a source for every music.</summary>
        static void Sound()
        {
            var go = Obj("SoundManager");
            var clips = new System.Collections.Generic.List<SoundFX.Clip>();
            // Each SFX value gets its own AudioClip named after it: 44100 samples at 44100 Hz on
            // one channel, so one second long and not streamed.
            foreach (SFX s in Enum.GetValues(typeof(SFX)))
                clips.Add(new SoundFX.Clip { name = s, audioClip = AudioClip.Create(s.ToString(), 44100, 1, 44100, false) });
            var sources = new System.Collections.Generic.List<MusicFX.BgMusic>();
            // Each MFX value gets its own child object and AudioSource, so every music has a
            // separate source.
            foreach (MFX m in Enum.GetValues(typeof(MFX)))
                sources.Add(new MusicFX.BgMusic { name = m, audioSource = Add<AudioSource>(Obj(m.ToString(), go.transform)) });
            // hearPerDistance falls in a straight line from 1 at 0 to 0 at 1. For example, at 0.25
            // it gives 0.75.
            Add<SoundManager>(go, new { clips, sources, hearPerDistance = AnimationCurve.Linear(0, 1, 1, 0) });
        }
    }
}
