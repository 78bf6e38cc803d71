/*
 * Detects whether another process of the same entry assembly is already running by trying to
 * create a named mutex at construction. IsOrigionalRunning reports the result, and
 * UniqueIdentifier doubles as the pipe name.
 */
using System.Threading;
using System.Reflection;

namespace GalroRo.ApplicationCore.Forms.Instance
{
    public class SingleInstance
    {
        public SingleInstance() {
            m_bIsRunning = CheckInstance();
        }

        public bool IsOrigionalRunning {
            get {
                return m_bIsRunning;
            }
        }

        private bool m_bIsRunning = false;
        private static Mutex s_mutInstance = null;

        //
        // Build an identifier based on the entry assembly name
        //

        public static string UniqueIdentifier {
            get {

                string strIds = "";

                AssemblyName anCurrent;
                Assembly asmRunning = Assembly.GetEntryAssembly();

                if (asmRunning!=null) {
                    
                    anCurrent = asmRunning.GetName();

                    strIds = anCurrent.Name;
                }

                // For example, an entry assembly named Editor gives -GalroRo-InstID-Editor-.
                return string.Format("-GalroRo-InstID-{0}-", strIds);
            }   
        }

        //
        // Test if an instance of this app is already running
        //

        private static bool CheckInstance() {
            bool bCreatedNew;
            
            // The static field keeps the mutex handle open for the life of the process, so the
            // name stays registered for later launches. A newly created mutex has its initial
            // ownership released at once.
            s_mutInstance = new Mutex(true, UniqueIdentifier, out bCreatedNew);
            if(bCreatedNew){
                s_mutInstance.ReleaseMutex();
            }
            
            return !bCreatedNew;
        }
    }
}
