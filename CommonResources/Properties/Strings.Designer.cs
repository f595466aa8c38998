namespace Veltelio.Postprocessor.CommonResources.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings.
    /// </summary>
    public class Strings {
        private static global::System.Resources.ResourceManager resourceMan;

        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Veltelio.Postprocessor.CommonResources.Properties.Strings", typeof(Strings).Assembly);
                }
                return resourceMan;
            }
        }

        public static global::System.Globalization.CultureInfo Culture { get; set; }

        public static string sIf {
            get { return ResourceManager.GetString("sIf", Culture); }
        }

        public static string sElseIf {
            get { return ResourceManager.GetString("sElseIf", Culture); }
        }

        public static string sElse {
            get { return ResourceManager.GetString("sElse", Culture); }
        }

        public static string sEndIf {
            get { return ResourceManager.GetString("sEndIf", Culture); }
        }

        public static string s71133227 {
            get { return ResourceManager.GetString("s71133227", Culture); }
        }

        public static string s71133228 {
            get { return ResourceManager.GetString("s71133228", Culture); }
        }

        public static string s71133229 {
            get { return ResourceManager.GetString("s71133229", Culture); }
        }

        public static string s71133414 {
            get { return ResourceManager.GetString("s71133414", Culture); }
        }

        public static string s71133601 {
            get { return ResourceManager.GetString("s71133601", Culture); }
        }

        public static string sParameter {
            get { return ResourceManager.GetString("sParameter", Culture); }
        }

        public static string sFunction {
            get { return ResourceManager.GetString("sFunction", Culture); }
        }

        public static string sExpression {
            get { return ResourceManager.GetString("sExpression", Culture); }
        }
    }
}
