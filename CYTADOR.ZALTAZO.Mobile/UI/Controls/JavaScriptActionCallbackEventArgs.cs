/*
 * Carries a string payload as event data; the implicit conversion lets a bare string be used
 * wherever these arguments are expected.
 */
using System;

namespace CYTADOR.ZALTAZO.Mobile.UI.Controls
{
    public class JavaScriptActionCallbackEventArgs: EventArgs
    {
        public string Payload { get; private set; }

        public JavaScriptActionCallbackEventArgs(string payload)
        {
            Payload = payload;
        }

        public static implicit operator JavaScriptActionCallbackEventArgs(string payload)
        {
            return new JavaScriptActionCallbackEventArgs(payload);
        }
    }
}
