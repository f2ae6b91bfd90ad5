/*
 * Exercises the settings model end to end, against the server settings folder and the DocuVault. A
 * ConfigurationMediator built over a client ServiceManager saves settings and rereads them. A
 * query file writer refuses a save whose timestamp is older than the stored copy. A light mediator
 * loads operators and index definitions that were persisted to the vault. The stamp generator
 * renders the Received layout into a bitmap. Tests that touch shared state (the saved settings
 * file, a user query, DOCUVAULT_ROOT) undo it in finally blocks so other tests start without it.
 */
using System;
using System.Drawing;
using System.IO;
using System.Xml;
using Sage.DocumentManagement.Business;
using Sage.DocumentManagement.Common;
using Sage.DocumentManagement.Data;
using Xunit;

namespace DocumentManagement.Tests
{
    /// <summary>
    /// The settings model, its stores and the stamps of folder 001, over the installed DM server folders
    /// (install.sh) and, for the client's store, the service host's server-mode board published in this process.
    /// </summary>
    [Collection("ServiceHost")]
    public class BusinessTests
    {
        /// <summary>
        /// Backslashes in the locator's folder path become forward slashes before combining, so the
        /// path resolves on a Unix file system; the result is the file whose existence the save
        /// test checks.
        /// </summary>
        private static string ServerSettingsFile
        {
            get { return Path.Combine(ServerLocator.ServerSettingsFolderPath.Replace('\\', '/'), ConfigurationMediator.CONFIG_FILENAME); }
        }

        /// <summary>
        /// Reads the default settings as text from the default folder, with the same separator
        /// conversion; the vault test edits this XML before persisting it.
        /// </summary>
        private static string DefaultSettingsXml()
        {
            return File.ReadAllText(Path.Combine(ServerLocator.ServerSettingsDefaultFolderPath.Replace('\\', '/'), ConfigurationMediator.CONFIG_FILENAME));
        }

        [Fact]
        public void SettingsSavedByTheClientAreReadBackThroughTheDMServer()
        {
            // Removing any saved copy first is what makes the mediator below start in setup mode,
            // which the first assertion checks.
            File.Delete(ServerSettingsFile);
            try
            {
                ConfigurationMediator settings = new ConfigurationMediator(new ServiceManager(false));
                Assert.True(settings.ConfigurationSettings.SetupMode);
                Assert.Equal("AP Invoice", settings.DocumentTypeList.DocTypeCollection["TS_APInvoice"].Description);
                settings.EmailSettings.Server = "mail.localhost";
                settings.DocumentTypeList.FindFromDescription("General Document").Description = "Correspondence";
                // Both edits above must mark the mediator dirty; the freshly reread mediator
                // further down must not be dirty.
                Assert.True(settings.IsDirty());

                // After Save, a new mediator must see the changed mail server and the new
                // description under the TS_General key, which shows FindFromDescription returned
                // the same entry that key maps to.
                settings.ConfigurationSettings.IntendedSetupMode = false;
                settings.Save();

                Assert.True(File.Exists(ServerSettingsFile));
                ConfigurationMediator reread = new ConfigurationMediator(new ServiceManager(false));
                Assert.Equal("mail.localhost", reread.EmailSettings.Server);
                Assert.Equal("Correspondence", reread.DocumentTypeList.DocTypeCollection["TS_General"].Description);
                Assert.Equal(settings.DocumentTypeList.Count, reread.DocumentTypeList.Count);
                Assert.False(reread.IsDirty());

                // Only the letter case changes, once the settings are kept in the DocuVault.
                reread.DocumentTypeList.DocTypeCollection["TS_General"].Description = "CORRESPONDENCE";
                // A third mediator must read the upper-case text, so a change in letter case alone
                // is still saved and read back.
                reread.Save();
                ConfigurationMediator third = new ConfigurationMediator(new ServiceManager(false));
                Assert.Equal("CORRESPONDENCE", third.DocumentTypeList.DocTypeCollection["TS_General"].Description);
            }
            finally
            {
                // Deleted again so later tests and runs don't start from this test's saved
                // settings.
                File.Delete(ServerSettingsFile);
            }
        }

        [Fact]
        public void AQuerySavedOverAnotherUsersNewerCopyIsRefused()
        {
            // The query is saved once unconditionally; the timestamp read right after it is taken
            // as the stored copy's time for the conditional saves.
            Query query = new Query();
            query.QueryName = "BusinessTests query";
            query.Type = Query.QueryType.UserQuery;
            QueryFileWriter writer = new QueryFileWriter(query);
            try
            {
                writer.ForceSave();
                DateTime firstSave = query.TimeStamp;
                Assert.Contains("BusinessTests query", new QueryFolderReader().UserQueryNames);

                // An in-memory timestamp one minute older than the stored one makes the query look
                // stale, so AttemptSave returns false; restoring the exact value lets it save.
                query.TimeStamp = firstSave.AddMinutes(-1);
                Assert.False(writer.AttemptSave());
                query.TimeStamp = firstSave;
                Assert.True(writer.AttemptSave());
            }
            finally
            {
                // Delete runs in finally so a failed assertion leaves no user query behind; the
                // check after it confirms the name is gone from the folder listing.
                writer.Delete();
            }
            Assert.DoesNotContain("BusinessTests query", new QueryFolderReader().UserQueryNames);
        }

        [Fact]
        public void ServerSideSettingsAreReadFromTheDocuVault()
        {
            // Two unrelated random names: root becomes the vault location through DOCUVAULT_ROOT,
            // while file only names the settings spec and is deleted right after saving, so the
            // light mediator can read only the vault copy.
            string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xml");
            Environment.SetEnvironmentVariable("DOCUVAULT_ROOT", root);
            try
            {
                XmlDocument doc = new XmlDocument();
                // The first operator's LogonID is set to a marker value so the later read can tell
                // the persisted copy from the defaults.
                doc.LoadXml(DefaultSettingsXml());
                ((XmlElement)doc.SelectSingleNode("//Operators/Operator")).SetAttribute("LogonID", "vaultclerk");
                CypressSettingsXmlPersist persist = new CypressSettingsXmlPersist();
                // PersistToDocuvault is a string flag; with it set, Save stores the XML in the
                // vault keyed by the file spec.
                persist.PersistToDocuvault = "true";
                persist.Save(new XmlFileSpec(null, file), doc.OuterXml);
                File.Delete(file);

                // The file no longer exists when ForceLoad runs, so the operator, index definition
                // and active index asserted below must come from the vault.
                ConfigurationMediatorLight light = new ConfigurationMediatorLight();
                light.FileNameAndPath = file;
                light.ForceLoad();

                Assert.Equal("vaultclerk", ((Operator)light.OperatorList.InnerList[0]).LogonId);
                Assert.NotNull(light.IndexList["TS_AP_Vendor"]);
                Assert.True(light.DocumentTypeList.IsIndexActive("TS_AP_Vendor"));
            }
            finally
            {
                // Clearing the variable and deleting the temp root undo this test's environment
                // change for the rest of the process.
                Environment.SetEnvironmentVariable("DOCUVAULT_ROOT", null);
                File.Delete(file);
                if (Directory.Exists(root))
                {
                    Directory.Delete(root, true);
                }
            }
        }

        [Fact]
        public void TheReceivedStampIsDrawnFromItsLayout()
        {
            // Populating from the default puts the stamp layouts on the server before one is
            // fetched by its id.
            StampLayoutManager layouts = new StampLayoutManager();
            layouts.PopulateOnServerFromDefault();
            StampLayout received = layouts.GetStampById("Received");
            // UsesIndex tells which index values the layout prints: the Received stamp uses the
            // date-received index and not the vendor.
            Assert.True(received.UsesIndex("TS_DM_DateReceived"));
            Assert.False(received.UsesIndex("TS_AP_Vendor"));

            DocumentManager dm = new DocumentManager(new ConfigurationMediator(new ServiceManager(false)));
            // GenerateStamp returns encoded image bytes, which Bitmap decodes from a memory
            // stream.
            byte[] image = new StampGenerator(dm).GenerateStamp(received, false);

            using (Bitmap bitmap = new Bitmap(new MemoryStream(image)))
            {
                // Each side must be a whole multiple of the layout's size, e.g. a layout 200 wide
                // allows 200 or 400, which leaves room for scaling.
                Assert.Equal(0, bitmap.Width % received.Width);
                Assert.Equal(0, bitmap.Height % received.Height);
                // Scans column by column and stops at the first pixel that isn't opaque white,
                // which proves something was drawn.
                bool drawn = false;
                for (int x = 0; x < bitmap.Width && !drawn; x++)
                    for (int y = 0; y < bitmap.Height && !drawn; y++)
                        drawn = bitmap.GetPixel(x, y).ToArgb() != Color.White.ToArgb();
                Assert.True(drawn);
            }
        }
    }
}
