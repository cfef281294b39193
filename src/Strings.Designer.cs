namespace CloudDictionaries {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и т.д.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Strings {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Strings() {
        }

        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("CloudDictionaries.Strings", typeof(Strings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Переопределяет свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгой типизацией.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Before we download any dictionaries make sure close all programs using them.
        ///Do you want to continue?.
        /// </summary>
        internal static string DicsContinueYesNo {
            get {
                return ResourceManager.GetString("DicsContinueYesNo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Found identically-named dictionaries in \{0}
        ///Replace?.
        /// </summary>
        internal static string DicsDownloadOverwriteQuestion {
            get {
                return ResourceManager.GetString("DicsDownloadOverwriteQuestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Found identically-named dictionaries on the Cloud {0}
        ///Replace?.
        /// </summary>
        internal static string DicsUploadOverwriteQuestion {
            get {
                return ResourceManager.GetString("DicsUploadOverwriteQuestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Downloading dictionaries.
        /// </summary>
        internal static string DownloadingDics {
            get {
                return ResourceManager.GetString("DownloadingDics", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Error copying dictionary.
        /// </summary>
        internal static string FileCopyError {
            get {
                return ResourceManager.GetString("FileCopyError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на This link will open web-browser.
        ///You will see information about obtaining your ID..
        /// </summary>
        internal static string LinkObtainID {
            get {
                return ResourceManager.GetString("LinkObtainID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Dictionaries weren&apos;t obtained.
        /// </summary>
        internal static string ObtainDicsError {
            get {
                return ResourceManager.GetString("ObtainDicsError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Obtaining dictionaries....
        /// </summary>
        internal static string ObtainingDics {
            get {
                return ResourceManager.GetString("ObtainingDics", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Dictionaries weren&apos;t uploaded.
        /// </summary>
        internal static string UploadDicsError {
            get {
                return ResourceManager.GetString("UploadDicsError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Uploading dictionaries.
        /// </summary>
        internal static string UploadingDics {
            get {
                return ResourceManager.GetString("UploadingDics", resourceCulture);
            }
        }
    }
}
