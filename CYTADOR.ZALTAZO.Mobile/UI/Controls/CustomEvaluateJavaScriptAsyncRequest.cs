/*
 * Wraps a script string in a JavaScript evaluation request and rejects a null or empty script,
 * whether the request is built with the constructor or through the implicit conversion from
 * string.
 */
using System;

namespace CYTADOR.ZALTAZO.Mobile.UI.Controls
{
    public class CustomEvaluateJavaScriptAsyncRequest : EvaluateJavaScriptAsyncRequest
    {
        public CustomEvaluateJavaScriptAsyncRequest(string script) : base(script)
        {
            if (string.IsNullOrEmpty(script))
            {
                throw new ArgumentException("Script cannot be null or empty", nameof(script));
            }
        }

        /// <summary>
        /// Lets a plain string stand in for the request; the same empty-script check applies.
        /// </summary>
        public static implicit operator CustomEvaluateJavaScriptAsyncRequest(string script)
        {
            if (string.IsNullOrEmpty(script))
            {
                throw new ArgumentException("Script cannot be null or empty", nameof(script));
            }
            return new CustomEvaluateJavaScriptAsyncRequest(script);
        }
    }
}
