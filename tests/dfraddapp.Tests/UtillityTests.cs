/*
 * Tests Utillity's registry and manifest helpers on Mono's registry. The first test lists the apps
 * written under a row's key and reads their values back. The second finds a store app through a
 * package repository key and its AppxManifest.xml. The constructor refuses to run without
 * MONO_REGISTRY_PATH, then deletes two registry trees and creates a temporary folder that Dispose
 * removes. Parallel runs are off for the whole assembly, because the tests share one registry.
 */
using KBDMgr;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace dfraddapp.Tests
{
    /// <summary>
    /// The rules dfraddapp's window rests on (ModeApp itself needs WPF, which Mono lacks), on
    /// Mono's registry, which test.sh makes a throw-away one.
    /// </summary>
    public class UtillityTests : IDisposable
    {
        private readonly string m_folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public UtillityTests()
        {
            // The check comes before any DeleteSubKeyTree, so without test.sh's separate registry
            // nothing is deleted from the user's own.
            if (Environment.GetEnvironmentVariable("MONO_REGISTRY_PATH") == null)
            {
                throw new InvalidOperationException("Run the tests through test.sh, which isolates the registry.");
            }
            // Passing false makes the deletion quiet when the tree is absent, so each test starts
            // with both trees gone.
            Registry.CurrentUser.DeleteSubKeyTree(@"Software\Evritra\SmartKey", false);
            Registry.CurrentUser.DeleteSubKeyTree(RegPath.metroapprepositorypath, false);
            Directory.CreateDirectory(m_folder);
        }

        public void Dispose()
        {
            Directory.Delete(m_folder, true);
        }

        [Fact]
        public void RowAppsAreReadBackAsWritten()
        {
            // As MainWindow adds a running app to the Function row.
            string rowPath = Utillity.GetAppRegistryPath(RowType.Function);
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(rowPath + "\\Calculator"))
            {
                key.SetValue(RegPath.apppathname, @"C:\Windows\System32\calc.exe");
                key.SetValue(RegPath.appwndtitle, "Calculator");
            }

            // As ModeApp.CreateModeApps(RowType.Function) reads them.
            List<string> apps = new List<string>();
            // Setting.Row is passed as given; the listing succeeds because the Function row's key
            // now holds one subkey.
            Assert.True(Utillity.GetSubKeyList(RegistryRoot.HKCU, Setting.Row, rowPath, ref apps));
            // Key names are case-insensitive, and Mono's registry keeps them in lower case.
            Assert.Equal("Calculator", Assert.Single(apps), ignoreCase: true);
            string path = null, title = null;
            Assert.True(Utillity.ReadRegistry(RegistryRoot.HKCU, rowPath + "\\Calculator", "AppPath", ref path));
            Assert.True(Utillity.ReadRegistry(RegistryRoot.HKCU, rowPath + "\\Calculator", "WindowTitle", ref title));
            Assert.Equal(@"C:\Windows\System32\calc.exe", path);
            Assert.Equal("Calculator", title);

            // Each row has a key of its own; another row is empty.
            Assert.NotEqual(rowPath, Utillity.GetAppRegistryPath(RowType.Home));
            // RowType.None maps to no registry path at all.
            Assert.Null(Utillity.GetAppRegistryPath(RowType.None));
            // The Home row's key was never created, so listing it fails.
            Assert.False(Utillity.GetSubKeyList(RegistryRoot.HKCU, Setting.Row, Utillity.GetAppRegistryPath(RowType.Home), ref apps));
            // A missing value makes ReadRegistry return false and leaves title as the earlier read
            // set it, as the next assert checks.
            Assert.False(Utillity.ReadRegistry(RegistryRoot.HKCU, rowPath + "\\Calculator", "Missing", ref title));
            Assert.Equal("Calculator", title);
        }

        [Fact]
        public void StoreAppFromRepositoryAndManifest()
        {
            // The package key holds the installed folder, and its App subkey holds the user model
            // ID that the lookups match and the registry background color.
            using (RegistryKey package = Registry.CurrentUser.CreateSubKey(RegPath.metroapprepositorypath + "Contoso.Notes_1.0_x64"))
            {
                package.SetValue(RegPath.metroinstalledpathname, m_folder);
                using (RegistryKey app = package.CreateSubKey("App"))
                {
                    app.SetValue(RegPath.metroappusermodelidname, "Contoso.Notes!App");
                    app.SetValue(RegPath.metrobackgroundcolorname, "#112233");
                }
            }
            // The manifest's color #0078D7 differs from the registry's #112233, so the two color
            // asserts show which source each method reads; the logo is named only as Logo.png.
            File.WriteAllText(Path.Combine(m_folder, "AppxManifest.xml"),
                "<Package xmlns=\"http://schemas.microsoft.com/appx/manifest/foundation/windows10\" " +
                "xmlns:uap=\"http://schemas.microsoft.com/appx/manifest/uap/windows10\"><Applications><Application Id=\"App\">" +
                "<uap:VisualElements DisplayName=\"Notes\" Square150x150Logo=\"Logo.png\" BackgroundColor=\"#0078D7\" />" +
                "</Application></Applications></Package>");
            // Only the scale-100 variant exists on disk, so the icon lookup must resolve the
            // scaled name.
            File.WriteAllText(Path.Combine(m_folder, "Logo.scale-100.png"), string.Empty);

            string dir = null;
            Assert.True(Utillity.GetInstalledDirectory(RegistryRoot.HKCU, "Contoso.Notes!App", ref dir));
            Assert.Equal(m_folder, dir);
            Assert.Equal("#112233", Utillity.GetBackColorFromRegistry(RegistryRoot.HKCU, "Contoso.Notes!App"));
            // The logo is stored only in a scaled form.
            Assert.Equal(Path.Combine(m_folder, "Logo.scale-100.png"), Utillity.GetIconPathFromManifest(dir));
            Assert.Equal("#0078D7", Utillity.GetBackColorFromManifest(dir));

            // Another app, or a folder with no manifest, gives nothing.
            Assert.False(Utillity.GetInstalledDirectory(RegistryRoot.HKCU, "Contoso.Other!App", ref dir));
            // The package was written under HKCU only, so the HKLM lookup finds no color.
            Assert.Null(Utillity.GetBackColorFromRegistry(RegistryRoot.HKLM, "Contoso.Notes!App"));
            Assert.Null(Utillity.GetIconPathFromManifest(Path.Combine(m_folder, "missing")));
            Assert.Null(Utillity.GetBackColorFromManifest(Path.Combine(m_folder, "missing")));
        }
    }
}
