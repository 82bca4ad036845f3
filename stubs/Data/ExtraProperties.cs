// Stand-in for the framework's extra properties: a dictionary on an object, and its form binding.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc.ModelBinding;

namespace Ixtetor.Vcp.Data
{
    public class ExtraPropertyDictionary : Dictionary<string, object>
    {
        /// <summary>
        /// A property that was never set reads as null.
        /// </summary>
        public new object this[string name]
        {
            get => TryGetValue(name, out var value) ? value : null;
            set => base[name] = value;
        }

        /// <summary>
        /// Turns the stored value into a value of the enum, the enum's default when none is stored.
        /// </summary>
        public void ToEnum(string name, Type enumType)
        {
            this[name] = TryGetValue(name, out var value) && value != null
                ? Enum.Parse(enumType, value.ToString())
                : Activator.CreateInstance(enumType);
        }
    }

    public interface IHasExtraProperties
    {
        ExtraPropertyDictionary ExtraProperties { get; }
    }

    public static class HasExtraPropertiesExtensions
    {
        public static object GetProperty(this IHasExtraProperties source, string name)
        {
            return source.ExtraProperties[name];
        }
    }

    // Binds the form fields named Prefix[Name] into the dictionary, each as its posted text.
    public class ExtraPropertyDictionaryModelBinder : IModelBinder, IModelBinderProvider
    {
        public IModelBinder GetBinder(ModelBinderProviderContext context)
        {
            return context.Metadata.ModelType == typeof(ExtraPropertyDictionary) ? this : null;
        }

        public async Task BindModelAsync(ModelBindingContext bindingContext)
        {
            var properties = new ExtraPropertyDictionary();
            var prefix = bindingContext.ModelName + "[";
            var request = bindingContext.HttpContext.Request;
            if (request.HasFormContentType)
            {
                foreach (var (key, value) in await request.ReadFormAsync())
                {
                    if (key.StartsWith(prefix) && key.EndsWith(']'))
                    {
                        properties[key[prefix.Length..^1]] = value[0];
                    }
                }
            }
            bindingContext.Result = ModelBindingResult.Success(properties);
        }
    }
}
