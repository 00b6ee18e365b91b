/*
 * Fluent writer for a static store of named key-value contexts. BeginContext opens or creates a
 * context, PutData writes into it, EndContext closes it, and the static GetData reads any value
 * back.
 */
using System.Collections.Generic;

namespace BrataRen.Framework.Context
{
    /// <summary>
    /// Registers named configuration contexts; GetData is the read side the services use.
    /// </summary>
    public class ContextBuilder
    {
        /// <summary>
        /// Static, so all builders share one store, and reopening a name adds to its earlier data.
        /// </summary>
        private static readonly Dictionary<string, Dictionary<string, object>> Contexts = new Dictionary<string, Dictionary<string, object>>();
        private Dictionary<string, object> current;

        public static ContextBuilder Create()
        {
            return new ContextBuilder();
        }

        public static T GetData<T>(string contextName, string key)
        {
            // Throws KeyNotFoundException for an unknown name or key, and InvalidCastException
            // when the stored value is not a T.
            return (T)Contexts[contextName][key];
        }

        public ContextBuilder BeginContext(string contextName)
        {
            if (!Contexts.TryGetValue(contextName, out this.current))
            {
                Contexts[contextName] = this.current = new Dictionary<string, object>();
            }
            return this;
        }

        public ContextBuilder PutData(string key, object value)
        {
            // Needs an open context; before BeginContext or after EndContext, current is null.
            this.current[key] = value;
            return this;
        }

        public ContextBuilder EndContext()
        {
            this.current = null;
            return this;
        }
    }
}
