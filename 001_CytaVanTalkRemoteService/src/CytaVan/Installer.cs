/*
 * Installer class run by the setup runtime that registers or unregisters the product's components
 * by launching external tools. Install and Uninstall call SetupComponent and let errors surface,
 * Rollback calls it with every error suppressed, and Commit only defers to the base class.
 * SetupComponent reads ttsName, bridgeName, entryName, dynamicAssemblies and installFolder from
 * the setup parameters. It runs regsvr32, then regasm, then ngen, waiting for each process to exit
 * before starting the next.
 */
using System;
using System.Configuration.Install;
using System.Diagnostics;
using System.IO;

namespace CytaVan
{
    /// <summary>
    /// RunInstaller(true) lets the installer utilities find this class and call its overrides.
    /// </summary>
    [System.ComponentModel.RunInstaller(true)]
    public class Installer : System.Configuration.Install.Installer
    {
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                if (components != null)
                    components.Dispose();
            base.Dispose(disposing);
        }

        #region コンポーネント デザイナで生成されたコード

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        #endregion

        public Installer()
        {
            InitializeComponent();
        }

        #region instance methods

        public override void Install(System.Collections.IDictionary stateSaver)
        {
            base.Install(stateSaver);
            // Runs only after the base install returns; a registration failure throws and aborts
            // the install.
            SetupComponent(true, true);
        }

        public override void Uninstall(System.Collections.IDictionary savedState)
        {
            base.Uninstall(savedState);
            SetupComponent(false, true);
        }

        public override void Commit(System.Collections.IDictionary savedState)
        {
            base.Commit(savedState);
        }

        public override void Rollback(System.Collections.IDictionary savedState)
        {
            base.Rollback(savedState);
            // Passing false suppresses every error, so unregistering components that were never
            // registered does not make the rollback itself fail.
            SetupComponent(false, false);
        }

        /// <summary>
        /// requiresRegistration picks register or unregister for every tool; throwsException
        /// decides whether a nonzero exit code or an exception surfaces as InstallException.
        /// </summary>
        private void SetupComponent(bool requiresRegistration, bool throwsException = true)
        {
            try
            {
                // Silent regsvr32 with /i or /u, so installing with ttsName X passes "/s /i X";
                // the working directory is installFolder with trailing backslashes trimmed.
                System.Diagnostics.Process p = System.Diagnostics.Process.Start(new ProcessStartInfo("regsvr32", string.Format("/s /{0} {1}", requiresRegistration ? "i" : "u", Context.Parameters["ttsName"])) { UseShellExecute = false, WorkingDirectory = Context.Parameters["installFolder"].TrimEnd('\\') });
                p.WaitForExit();
                if (p.ExitCode != 0 && throwsException)
                    throw new InvalidOperationException(string.Format("regsvr32 exited with code {0}.", p.ExitCode));
                // regasm and ngen are looked up in this fixed framework folder; if an executable
                // is absent, its step is skipped without error.
                string netFxPath = @"C:\Windows\Microsoft.NET\Framework\v4.0.30319";
                string regasmPath = Path.Combine(netFxPath, "regasm.exe");
                if (File.Exists(regasmPath))
                {
                    //regasm.exe
                    p = System.Diagnostics.Process.Start(new ProcessStartInfo(regasmPath, string.Format("{0} /tlb{1}", Context.Parameters["bridgeName"], requiresRegistration ? string.Empty : " /unregister")) { UseShellExecute = false, CreateNoWindow = true, WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden, WorkingDirectory = Context.Parameters["installFolder"].TrimEnd('\\') });
                    // regasm registers bridgeName and exports a type library; unregistration
                    // appends /unregister to the same arguments.
                    p.WaitForExit();
                    if (p.ExitCode != 0 && throwsException)
                        throw new InvalidOperationException(string.Format("regasm exited with code {0}.", p.ExitCode));
                }
                {
                    //ngen.exe
                    string ngenPath = Path.Combine(netFxPath, "ngen.exe");
                    if (File.Exists(ngenPath))
                    {
                        // This ProcessStartInfo is reused below, with only Arguments changed for
                        // each assembly.
                        ProcessStartInfo psi = new ProcessStartInfo(ngenPath, string.Format("{0} \"{1}\"", requiresRegistration ? "install" : " uninstall", Context.Parameters["entryName"])) { UseShellExecute = false, CreateNoWindow = true, WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden, WorkingDirectory = Context.Parameters["installFolder"].TrimEnd('\\') };
                        p = System.Diagnostics.Process.Start(psi);
                        p.WaitForExit();
                        // dynamicAssemblies is comma-separated; each entry gets its own ngen run,
                        // one after another.
                        foreach (string dynamicAssembly in Context.Parameters["dynamicAssemblies"].Split(','))
                        {

                            psi.Arguments = string.Format("{0} \"{1}\"", requiresRegistration ? "install" : " uninstall", dynamicAssembly);
                            p = System.Diagnostics.Process.Start(psi);
                            p.WaitForExit();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Otherwise the exception is discarded and setup carries on.
                if (throwsException)
                {
                    throw new InstallException(requiresRegistration ? "コンポーネント登録失敗" : "コンポーネント登録解除失敗", ex);
                }
            }
        }

        #endregion
    }
}
