/*
 * Declares attribute types that hold no state and have only empty constructors, so they act purely
 * as markers on the targets their AttributeUsage permits; any effect comes from code that reads
 * them through reflection.
 */
using System;

namespace SmartAssembly.Attributes
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Constructor | AttributeTargets.Method)]
    internal sealed class DoNotCaptureVariablesAttribute : Attribute
    {
        public DoNotCaptureVariablesAttribute()
        {
        }
    }

    /// <summary>
    /// Unlike the attribute above, this one may mark fields but not constructors or methods;
    /// Inherited = true lets a mark on a class be found on its derived classes through inherited
    /// lookups.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Field, Inherited = true)]
    internal sealed class DoNotCaptureAttribute : Attribute
    {
        public DoNotCaptureAttribute()
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    internal sealed class DoNotSealTypeAttribute : Attribute
    {
        public DoNotSealTypeAttribute()
        {
        }
    }

    /// <summary>
    /// Limited to methods, so placing it on a class or constructor fails to compile.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    internal sealed class ReportExceptionAttribute : Attribute
    {
        public ReportExceptionAttribute()
        {
        }
    }

    [AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method)]
    internal sealed class ReportUsageAttribute : Attribute
    {
        public ReportUsageAttribute()
        {
        }

        public ReportUsageAttribute(string featureName)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Constructor | AttributeTargets.Method)]
    internal sealed class ObfuscateControlFlowAttribute : Attribute
    {
        public ObfuscateControlFlowAttribute()
        {
        }
    }

    /// <summary>
    /// Allows the same targets as the attribute above; AllowMultiple defaults to false, so each may
    /// appear at most once per target.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Constructor | AttributeTargets.Method)]
    internal sealed class DoNotObfuscateControlFlowAttribute : Attribute
    {
        public DoNotObfuscateControlFlowAttribute()
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Constructor | AttributeTargets.Method)]
    internal sealed class EncodeStringsAttribute : Attribute
    {
        public EncodeStringsAttribute()
        {
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    internal sealed class DoNotMoveAttribute : Attribute
    {
        public DoNotMoveAttribute()
        {
        }
    }

    /// <summary>
    /// Class-level counterpart of the method-only attribute above.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    internal sealed class DoNotMoveMethodsAttribute : Attribute
    {
        public DoNotMoveMethodsAttribute()
        {
        }
    }
}
