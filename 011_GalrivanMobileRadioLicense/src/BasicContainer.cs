/*
 * Maps each type to a factory delegate that Get runs on every call, passing this container;
 * configuration values sit in a string-keyed dictionary.
 */
using System;
using System.Collections.Generic;

namespace Galrivan.Mobile.Radio.License
{
    public class BasicContainer
    {
        public delegate object Creator(BasicContainer container);
        private readonly Dictionary<Type, Creator> typeToCreator = new Dictionary<Type, Creator>();

        public Dictionary<string, object> Configuration { get; } = new Dictionary<string, object>();

        public void Register<T>(Creator creator)
        {
            // Dictionary.Add throws on a second registration of the same type.
            typeToCreator.Add(typeof(T), creator);
        }

        public T Get<T>()
        {
            return (T)typeToCreator[typeof(T)](this);
        }

        public T GetConfiguration<T>(string name)
        {
            return (T)Configuration[name];
        }
    }
}
