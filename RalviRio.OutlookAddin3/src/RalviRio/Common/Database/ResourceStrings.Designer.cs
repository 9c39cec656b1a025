namespace RalviRio.Common.Database
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    internal sealed class ResourceStrings
    {
        public static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return ResourceStrings.ResourceLookup.Culture;
            }
            set
            {
                ResourceStrings.ResourceLookup.Culture = value;
            }
        }
        
        public static string DatabaseVersionExceptionMessage(string current, string required)
        {
            return ResourceStrings.ResourceLookup.GetString("DatabaseVersionExceptionMessage", new object[] {
                        current,
                        required});
        }
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
        public class ResourceLookup {
            
            public const string DatabaseVersionExceptionMessage = "DatabaseVersionExceptionMessage";
            
            private static global::System.Resources.ResourceManager resourceManager = new global::System.Resources.ResourceManager("RalviRio.Common.Database.SR", typeof(ResourceStrings).Assembly);
            
            private static global::System.Globalization.CultureInfo _culture = null;
            
            [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
            public static global::System.Globalization.CultureInfo Culture
            {
                get
                {
                    return _culture;
                }
                set
                {
                    _culture = value;
                }
            }
            
            public static string GetString(string key)
            {
                return resourceManager.GetString(key, _culture);
            }

            public static string GetString(string key, object[] args)
            {
                return string.Format(resourceManager.GetString(key, _culture), args);
            }
        }
    }
}
