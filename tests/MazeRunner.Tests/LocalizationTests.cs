// Localization and options: texts in the shipped languages and the switch between them, and the mute option.
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using GameLocalizerLanguage = Sticky.GameLocalizer.Language;
using Sticky.Utils;
using Sticky.Utils.Flow;
using Sticky.Utils.Localization;
using Sticky.Utils.Services;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace MazeRunner.Tests
{
    public class LocalizationTests : TestScene
    {
        private LocalizedText MakeText(string serializedString)
        {
            var go = new GameObject("text");
            // The object is inactive while locText is set from JSON, so the text is built from the
            // sheet and key when it is activated.
            go.SetActive(false);
            var text = go.AddComponent<LocalizedText>();
            Set(text, "locText", JsonUtility.FromJson<SerializedString>(serializedString));
            go.SetActive(true);
            return text;
        }

        /// <summary>
        /// Picks the index's locale for a language; Single throws if the language is missing or
        /// listed twice.
        /// </summary>
        private static LocalizationService.Locale Locale(LocalizationService localization, GameLocalizerLanguage language)
        {
            return localization.CurrentIndex.locales.Single(l => l.language == language);
        }

        [Fact]
        public void LocalizedTextShowsTheChosenLanguage()
        {
            ServiceLocator.Instance = new ServiceLocator();
            var text = MakeText("{\"sheet\":\"game\",\"key\":\"resultscreen_new_highscore\"}");
            Assert.Equal("New high score!", text.text);

            var localization = ServiceLocator.Instance.Get<LocalizationService>();
            localization.ChangeLanguage(Locale(localization, GameLocalizerLanguage.Dutch));
            // Toggling the object makes the text resolve again in the new language.
            text.gameObject.SetActive(false);
            text.gameObject.SetActive(true);
            Assert.Equal("Nieuwe topscore!", text.text);
        }

        [Fact]
        public void TheChosenLanguageOutlivesARestartAndRevertingGoesBackToTheSystemLanguage()
        {
            var culture = CultureInfo.CurrentUICulture;
            // The system culture is Dutch before the service starts, so its environment locale is
            // Dutch; the old culture is restored in finally.
            CultureInfo.CurrentUICulture = new CultureInfo("nl-NL");
            try
            {
                ServiceLocator.Instance = new ServiceLocator();
                var localization = ServiceLocator.Instance.Get<LocalizationService>();
                Assert.Equal(GameLocalizerLanguage.Dutch, localization.CurrentIndex.environmentLocale.language);
                localization.ChangeLanguage(Locale(localization, GameLocalizerLanguage.English));

                // A new locator rebuilds the service as on a restart, and the English choice made
                // before must still apply.
                ServiceLocator.Instance = new ServiceLocator();
                localization = ServiceLocator.Instance.Get<LocalizationService>();
                Assert.Equal("Colour", new LocalizedStringItem("game", "outfitstore_color_button").Value);
                // Reverting picks the environment locale, which is Dutch here.
                localization.ChangeLanguage(localization.CurrentIndex.environmentLocale);
                Assert.Equal("Kleur", new LocalizedStringItem("game", "outfitstore_color_button").Value);
            }
            finally
            {
                CultureInfo.CurrentUICulture = culture;
            }
        }

        [Fact]
        public void AnUpperCasedTextKeepsItsPlaceholdersAndEachVariableItsOwnEffect()
        {
            ServiceLocator.Instance = new ServiceLocator();
            var text = MakeText("{\"sheet\":\"game\",\"key\":\"username_default\",\"effect\":\"ForcedUpper\"}");
            text.SetVariable("id", new UnlocalizedStringItem("abc"));
            // ForcedUpper upper-cases the sheet text but not the variable's value, so abc stays
            // lower case in the result.
            Assert.Equal("RUNNER abc", text.text);
        }

        [Fact]
        public void AWebReloadReplacesTheSheetsTheServerHasAndKeepsTheOthers()
        {
            string serverUrl = Configuration.ServerUrl;
            // A listener bound to port 0 gets a free port; it is stopped at once so HttpListener
            // can take that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Configuration.ServerUrl = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            var server = new HttpListener();
            server.Prefixes.Add(Configuration.ServerUrl);
            server.Start();
            Task.Run(() =>
            {
                // The loop never exits on its own; closing the listener in finally makes
                // GetContext throw, which ends the background task.
                while (true)
                {
                    var context = server.GetContext();
                    // This server has only the English_USA settings sheet; every other request
                    // gets a 404 with an empty body.
                    bool known = context.Request.Url.AbsolutePath == "/localization/English_USA/settings.json";
                    context.Response.StatusCode = known ? 200 : 404;
                    byte[] body = Encoding.UTF8.GetBytes(known ? "{\"disable_facebook\":\"true\"}" : "");
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
            });
            try
            {
                ServiceLocator.Instance = new ServiceLocator();
                var localization = ServiceLocator.Instance.Get<LocalizationService>();
                var disabled = new LocalizationService.LocalizedBool("settings", "disable_facebook", true);
                // Before the reload, the value comes from the local sheet and is false.
                Assert.False(disabled.Value);
                localization.ForceWebReload();
                // Steps at most 1000 frames with 5 ms pauses, about 5 s in all, so the download
                // can finish and be applied on the frame loop.
                for (int frame = 0; frame < 1000 && !localization.DownloadFinished; frame++)
                {
                    FrameLoop.Step();
                    Thread.Sleep(5);
                }
                Assert.True(disabled.Value);
                // The game sheet got a 404, so its local text stays.
                Assert.Equal("New high score!", new LocalizedStringItem("game", "resultscreen_new_highscore").Value);
            }
            finally
            {
                server.Close();
                Configuration.ServerUrl = serverUrl;
            }
        }

        private MuteAudioSwitch MakeSwitch()
        {
            var go = new GameObject("mute");
            var slider = go.AddComponent<Slider>();
            var mute = go.AddComponent<MuteAudioSwitch>();
            Set(mute, "slider", slider);
            // One step lets the switch read the saved mute state before the test uses it.
            FrameLoop.Step();
            return mute;
        }

        [Fact]
        public void MuteIsSavedAndRestored()
        {
            ServiceLocator.Instance = new ServiceLocator();
            var mute = MakeSwitch();
            Assert.True(mute.IsOn);
            // Moving the slider to 0 mutes, and the switch sets the listener volume to 0.
            mute.GetComponent<Slider>().value = 0f;
            Assert.Equal(0f, AudioListener.volume);

            ServiceLocator.Instance = new ServiceLocator();
            // The volume is forced back to 1 and the service is rebuilt, so a volume of 0
            // afterwards can only come from the saved mute setting.
            AudioListener.volume = 1f;
            Assert.False(MakeSwitch().IsOn);
            Assert.Equal(0f, AudioListener.volume);
        }
    }
}
