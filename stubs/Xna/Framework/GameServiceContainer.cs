// Stand-in for XNA 3.1: Microsoft.Xna.Framework.GameServiceContainer.
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework
{
    public class GameServiceContainer : IServiceProvider
    {
        private readonly Dictionary<Type, object> services = new Dictionary<Type, object>();

        /// <summary>
        /// No check that provider is non-null or of the given type; XNA's AddService throws for
        /// both.
        /// </summary>
        public void AddService(Type type, object provider) { services.Add(type, provider); }
        public object GetService(Type type)
        {
            object provider;
            return services.TryGetValue(type, out provider) ? provider : null;
        }
    }
}
