using System;
using System.Linq;
using System.Windows.Forms;

namespace DocumentManagement.Tests
{
    /// <summary>
    /// Controls left to the finalizer would be finalized while the runner unloads the test domain, after Mono's X
    /// connection is gone, and the unload then hangs: the tests that make forms dispose what is left and run the
    /// finalizers while the connection is up.
    /// </summary>
    internal static class FormsCleanup
    {
        public static void Run()
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
            {
                form.Dispose();
            }
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }
    }
}
