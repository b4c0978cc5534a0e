/*
 * Shared switches on an internal static class, all starting false. Any code in the assembly can
 * set them, and every reader sees the change for the lifetime of the process.
 */
namespace AlleLin.Models.BooleanDiControllo
{
    static class IsEnableServizi
    {
        public  static bool appuntamentiIsEnable { get; set; } = false;
        public static bool prenotazioneIsEnable { get; set; } = false;
        public static bool pelreriaBool { get; set; } = false;
        public static bool refertiIsEnable { get; set; } = false;
        public static bool contattiIsEnable { get; set; } = false;
        public static bool servizioIsEnable { get; set; } = false;
        public static bool pagamentiIsEnable { get; set; } = false;
        public static bool cambioOperatoreIsEnable { get; set; } = false;
        public static bool IsEnableMedico { get; set; } = false;
        public static bool screening { get; set; } = false;
        public static bool alpi { get; set; } = false;
        /// <summary>
        /// The only nullable switch, so besides true and false it can also hold null.
        /// </summary>
        public static bool? maurizioBool { get; set; } = false;
    }
}
