public partial class GeneratedLocale : UnityEngine.MonoBehaviour {

    /// <summary>
    /// Static, so every GeneratedLocale instance shares these per-language translations; each stays
    /// null until something assigns it.
    /// </summary>
    public static Locale.Translation ru;
    public static Locale.Translation en;
    public static Locale.Translation ja;
    public static Locale.Translation es;
    public static Locale.Translation zhcn;
    public static Locale.Translation zhtw;
    public static Locale.Translation th;
    public static Locale.Locales all;

}
