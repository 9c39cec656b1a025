/*
 * Maps each public property of a derived settings class to a storage place chosen per product type
 * by SettingLocation attributes. A property accessor calls GetProperty or SetProperty. These use
 * the caller's member name to find the property and pick the attribute for the running product.
 * They fill a missing location from the class attribute, then read or write the named value either
 * in the PersistentSettings set or under one 32-bit registry key in HKLM or HKCU. Attribute lookup
 * runs on every access; only the class attribute is resolved once.
 */
using RalviRio.Common;
using RalviRio.Common.Types;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

internal abstract class SettingsBase
{
    protected PersistentSettings properties;
    protected Type type;
    /// <summary>
    /// Class-level attribute chosen once in the constructor; it supplies In for properties whose
    /// own attribute leaves it unset, and is the fallback when no property attribute applies.
    /// </summary>
    protected SettingLocationAttribute classAttribute;

    /// <summary>
    /// Throws if properties is null, or if the class attribute chosen for this product carries an
    /// As name, so the class attribute can supply only a location.
    /// </summary>
    public SettingsBase(PersistentSettings properties)
    {
        if (properties == null)
            throw new ArgumentNullException("properties");

        this.properties = properties;

        type = GetType();
        // inherit: false means only attributes on the concrete class count, whereas property
        // lookup below inherits.
        classAttribute = GetApplicableAttribute(type.GetCustomAttributes(typeof(SettingLocationAttribute), inherit: false).Cast<SettingLocationAttribute>());

        if (classAttribute != null && classAttribute.As != null)
            throw new Exception("Class attribute is not allowed to have an 'As' value.");
    }

    /// <summary>
    /// Resolves a public instance property by exact name on the runtime type; an unknown name
    /// raises ArgumentException.
    /// </summary>
    private PropertyInfo GetPropertyInfo(string propertyName)
    {
        const BindingFlags bindingFlags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.SetProperty | BindingFlags.GetProperty;
        var propertyInfo = type.GetProperty(propertyName, bindingFlags);
        if (propertyInfo == null)
            throw new ArgumentException("Unknown property name", "propertyName");
        return propertyInfo;
    }

    /// <summary>
    /// Picks one attribute for the running product, or null if none matches. An AnyProduct
    /// attribute is kept only while nothing is picked, so any later match replaces it. Attributes
    /// for other product types are skipped, and a matching non-Home attribute replaces the current
    /// pick.
    /// </summary>
    private SettingLocationAttribute GetApplicableAttribute(IEnumerable<SettingLocationAttribute> attributes)
    {
        var applicableAsAttribute = default(SettingLocationAttribute);

        foreach (var attribute in attributes)
        {
            // NotAnyProduct derives from AnyProduct and takes this path too.
            if (attribute is AnyProductAttribute)
            {
                if (applicableAsAttribute == null)
                    applicableAsAttribute = attribute;

                continue;
            }

            if (attribute.ApplicableProductType != AppInfo.ProductType)
                continue;

            var cAttribute = attribute as HomeProductAttribute;
            if (cAttribute != null)
            {
                // Outside portable mode a portable-only Home attribute is ignored, while a plain
                // one replaces the pick.
                if (!PortableMode.IsPortable && !cAttribute.Portable)
                    applicableAsAttribute = cAttribute;

                // In portable mode a portable Home attribute always wins, and a plain one is taken
                // only over nothing or a non-portable pick. For example, [HomeProduct] plus
                // [Portable] yields the Portable one in either order.
                if (PortableMode.IsPortable)
                {
                    if (cAttribute.Portable)
                        applicableAsAttribute = cAttribute;
                    else if (applicableAsAttribute == null)
                        applicableAsAttribute = cAttribute;
                    else if (!(applicableAsAttribute is HomeProductAttribute) || !((HomeProductAttribute)applicableAsAttribute).Portable)
                        applicableAsAttribute = cAttribute;
                }

                continue;
            }
            applicableAsAttribute = attribute;
        }
        return applicableAsAttribute;
    }

    /// <summary>
    /// Resolves and validates the attribute for one property in a fixed order: own attribute, then
    /// class fallback, then the Not check, a missing In and a missing As. Each failure throws.
    /// </summary>
    private SettingLocationAttribute GetApplicableAttribute(string propertyName)
    {
        PropertyInfo propertyInfo = GetPropertyInfo(propertyName);
        var attribute = GetApplicableAttribute(propertyInfo.GetCustomAttributes(typeof(SettingLocationAttribute), inherit: true).Cast<SettingLocationAttribute>());

        if (attribute == null)
        {
            if (classAttribute != null)
                attribute = classAttribute;
            else
                throw new Exception("No SaveLocationAttribute for property " + propertyInfo.Name + " found.");
        }

        // Checked after the fallback, so a Not class attribute such as NotServiceProvider blocks
        // every property lacking its own applicable attribute.
        if (attribute.Not)
            throw new Exception("Not allowed for this setting to be saved in this product.");

        // Writes the class location into the attribute instance, so an attribute giving only As,
        // such as a property-set key, inherits In.
        if (attribute.In == SettingLocation.Unknown)
        {
            if (classAttribute != null && classAttribute.In != SettingLocation.Unknown)
                attribute.In = classAttribute.In;
            else
                throw new Exception("No settings location was specified.");
        }

        // Whitespace-only names count as missing. Since the constructor forbids As on the class
        // attribute, falling back to it always ends in an exception, either here or at the Not
        // check.
        if (attribute.As == null || attribute.As.Trim().Length == 0)
            throw new Exception("No settings name was specified.");

        return attribute;
    }

    /// <summary>
    /// The compiler fills propertyName with the calling property's name, so this must be called
    /// straight from that property's accessor.
    /// </summary>
    protected void SetProperty(string value, [CallerMemberName] string propertyName = null)
    {
        if (string.IsNullOrEmpty(propertyName))
            throw new ArgumentOutOfRangeException("propertyName");

        var attribute = GetApplicableAttribute(propertyName);
        // Property-set values are keyed by the As name; both hives use the same key path and
        // 32-bit view, so one As name serves either hive.
        switch (attribute.In)
        {
            case SettingLocation.PropertySet:
                properties[attribute.As] = value;
                break;
            case SettingLocation.HKLM:
                RegistryHelper.SetStringValue(RegistryHive.LocalMachine, @"Software\zaldatix\RalviRio", attribute.As, value, RegistryView.Registry32);
                break;
            case SettingLocation.HKCU:
                RegistryHelper.SetStringValue(RegistryHive.CurrentUser, @"Software\zaldatix\RalviRio", attribute.As, value, RegistryView.Registry32);
                break;
            default:
                throw new Exception("Unknown storage location!");
        }
    }

    /// <summary>
    /// Uses the same resolution as SetProperty, so a property is always read from the place it is
    /// written to.
    /// </summary>
    protected string GetProperty([CallerMemberName] string propertyName = null)
    {
        if (string.IsNullOrEmpty(propertyName))
            throw new ArgumentOutOfRangeException("propertyName");

        var attribute = GetApplicableAttribute(propertyName);
        switch (attribute.In)
        {
            case SettingLocation.PropertySet:
                return properties[attribute.As];
            case SettingLocation.HKLM:
                return RegistryHelper.GetStringValue(RegistryHive.LocalMachine, @"Software\zaldatix\RalviRio", attribute.As, RegistryView.Registry32);
            case SettingLocation.HKCU:
                return RegistryHelper.GetStringValue(RegistryHive.CurrentUser, @"Software\zaldatix\RalviRio", attribute.As, RegistryView.Registry32);
            default:
                throw new Exception("Unknown storage location!");
        }
    }
}
