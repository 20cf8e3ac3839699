namespace Redemption
{
    using global::System;
    using global::System.Runtime.InteropServices;
    internal sealed partial class IRDOSelectFoldersDialogEvents_EventProvider
    {
        /// <summary>
        /// Called by Dispose: unadvises every sink still listed and releases the connection point.
        /// Failures are swallowed, as in generated interop code, so teardown never throws.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Finalize()
        {
            global::System.Threading.Monitor.Enter(this);
            try
            {
                if (m_ConnectionPoint != null)
                {
                    foreach (IRDOSelectFoldersDialogEvents_SinkHelper objSink in m_aEventSinkHelpers)
                    {
                        m_ConnectionPoint.Unadvise(objSink.m_dwCookie);
                    }
                    Marshal.ReleaseComObject(m_ConnectionPoint);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                m_ConnectionPoint = null;
                m_aEventSinkHelpers = null;
                global::System.Threading.Monitor.Exit(this);
            }
        }
    }
}
