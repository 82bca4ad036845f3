// Stand-in for the framework's object extensions: properties a host application declares on a type.
using System;
using System.Collections.Generic;
using Microsoft.Extensions.Localization;
using Ixtetor.Vcp.ObjectExtending;

namespace Ixtetor.Vcp.ObjectExtending
{
    public class ObjectExtensionManager
    {
        public static ObjectExtensionManager Instance { get; } = new();

        private readonly Dictionary<Type, List<ObjectExtensionPropertyInfo>> _properties = new();

        /// <summary>
        /// Declares a property at start-up; properties are listed in the order they are declared.
        /// </summary>
        public ObjectExtensionPropertyInfo AddProperty<TObject>(Type propertyType, string name)
        {
            // Declaring the same name twice adds a second entry to the list, whereas the
            // framework's declaration updates the property already declared under that name.
            var property = new ObjectExtensionPropertyInfo { Name = name, Type = propertyType };
            _properties.TryAdd(typeof(TObject), new());
            _properties[typeof(TObject)].Add(property);
            return property;
        }

        public IReadOnlyList<ObjectExtensionPropertyInfo> GetProperties<TObject>()
        {
            return _properties.GetValueOrDefault(typeof(TObject)) ?? [];
        }
    }

    public class ObjectExtensionPropertyInfo
    {
        public string Name { get; set; }

        public Type Type { get; set; }

        public ExtensionPropertyLookupConfiguration Lookup { get; } = new();

        /// <summary>
        /// The resource that holds the "DisplayName:{Name}" text; without one the name is shown.
        /// </summary>
        public Type LocalizationResource { get; set; }

        public string GetInputType()
        {
            return Type == typeof(bool) ? "checkbox" : Type == typeof(DateTime) ? "date" : Type.IsPrimitive || Type == typeof(decimal) ? "number" : "text";
        }

        public string GetInputFormatOrNull()
        {
            return Type == typeof(DateTime) ? "{0:yyyy-MM-dd}" : null;
        }

        public string GetInputValueOrNull(object value)
        {
            // Values are stored as posted, so a date is already in the date input's format.
            return value?.ToString();
        }
    }

    public class ExtensionPropertyLookupConfiguration
    {
        public string Url { get; set; }

        public string FilterParamName { get; set; } = "filter";

        public string ResultListPropertyName { get; set; } = "items";

        public string DisplayPropertyName { get; set; } = "text";

        public string ValuePropertyName { get; set; } = "id";
    }

    public static class CollectionExtensions
    {
        public static bool IsNullOrEmpty(this string value)
        {
            return string.IsNullOrEmpty(value);
        }

        public static bool IsNullOrEmpty<T>(this ICollection<T> source)
        {
            return source == null || source.Count == 0;
        }
    }
}

namespace Ixtetor.Vcp.Localization
{
    public static class ObjectExtensionPropertyInfoLocalizationExtensions
    {
        public static string GetLocalizedDisplayName(this ObjectExtensionPropertyInfo property, IStringLocalizerFactory stringLocalizerFactory, string prefix = "DisplayName:")
        {
            var localized = property.LocalizationResource == null ? null : stringLocalizerFactory.Create(property.LocalizationResource)[prefix + property.Name];
            return localized == null || localized.ResourceNotFound ? property.Name : localized.Value;
        }
    }
}
