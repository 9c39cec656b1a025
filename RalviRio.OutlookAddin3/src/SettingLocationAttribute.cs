/*
 * Base for per-product attributes telling SettingsBase where (In) and under which name (As) a
 * setting lives; Not forbids it.
 */
using RalviRio.Common;
using RalviRio.Common.Types;
using Microsoft.Win32;
using System;

[AttributeUsage(AttributeTargets.Class | AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
internal abstract class SettingLocationAttribute : Attribute
{
    public SettingLocation In { get; set; }
    public string As { get; set; }

    public abstract RalviRio.Common.Types.ProductType ApplicableProductType { get; }

    public bool Not { get; protected set; }
}
