using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using Sage.DocumentManagement.Business;
using Sage.DocumentManagement.Common;
using Sage.DocumentManagement.UI;
using Sage.UI.AppShell.StandIn;
using Xunit;

namespace DocumentManagement.Tests
{
    /// <summary>
    /// The four screens as the desktop shell stand-in (stubs/AppShell) opens them, driven through their own
    /// controls, on a vault of their own and the DM server's settings file.
    /// </summary>
    [Collection("ServiceHost")]
    public class ScreenTests : IDisposable
    {
        private readonly string _vaultRoot = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public ScreenTests()
        {
            Environment.SetEnvironmentVariable("DOCUVAULT_ROOT", _vaultRoot);
            File.Delete(ServerSettingsFile);
        }

        public void Dispose()
        {
            File.Delete(ServerSettingsFile);
            Environment.SetEnvironmentVariable("DOCUVAULT_ROOT", null);
            if (Directory.Exists(_vaultRoot))
                Directory.Delete(_vaultRoot, true);
        }

        private static string ServerSettingsFile
        {
            get { return Path.Combine(ServerLocator.ServerSettingsFolderPath.Replace('\\', '/'), ConfigurationMediator.CONFIG_FILENAME); }
        }

        private static XmlDocument SavedSettings()
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(ServerSettingsFile);
            return doc;
        }

        private static Shell Open(string word)
        {
            Shell shell = new Shell(word, new DocumentManager(new ConfigurationMediator(new ServiceManager(false))));
            shell.Show();
            shell.Screen.Show();
            Pump();
            return shell;
        }

        private static void Pump()
        {
            for (int i = 0; i < 10; i++)
                Application.DoEvents();
        }

        private static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
        }

        private static void Raise(Control control, string onEvent)
        {
            control.GetType().GetMethod(onEvent, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(EventArgs) }, null)
                .Invoke(control, new object[] { EventArgs.Empty });
            Pump();
        }

        private static T Find<T>(Control root, Func<T, bool> match) where T : Control
        {
            foreach (Control child in root.Controls)
            {
                T found = child as T;
                if (found != null && match(found))
                    return found;
                found = Find(child, match);
                if (found != null)
                    return found;
            }
            return null;
        }

        [Fact]
        public void SetupWizardFinishSavesTheDocumentGroupsChosen()
        {
            Shell shell = Open("setup");
            try
            {
                ConfigFrame wizard = (ConfigFrame)shell.Screen;
                Field<Button>(wizard, "btnNext").PerformClick();
                Pump();
                CheckBox general = Find<CheckBox>(wizard, box => box.AccessibleName == "General");
                Assert.True(general.Visible && general.Checked);
                Raise(general, "OnClick");

                Field<Button>(wizard, "btnFinish").PerformClick();
                Pump();

                Assert.True(wizard.IsDisposed || !wizard.Visible);
                XmlDocument saved = SavedSettings();
                Assert.False(bool.Parse(saved.SelectSingleNode("//DocGroup[@GroupID='General']/Active/@Value").Value));
                Assert.True(bool.Parse(saved.SelectSingleNode("//DocGroup[@GroupID='AP']/Active/@Value").Value));
                Assert.True(bool.Parse(saved.SelectSingleNode("//Settings/@SetupMode").Value));
            }
            finally
            {
                shell.Dispose();
            }
        }
    }
}
