/*
 * Groups the string constants used as names in this namespace; the last two are feature names that
 * the comment above them says have a definition.
 */
using Soneta.Types;

namespace dorbenor.place.Norlador
{
    public static class Consts
    {
        public const string ANULOWANIEPRACOWNIK = "AnulowaniePracownik";
        public const string Stan = "Stan";
        public const string Okres = "Okres";
        public const string CopyRightMonth = "CopyrightMonth";
        public const string CopyRightTime = "CopyrightTime";
        //cechy z definicja 
        public const string CechaNdoCzas= "NDOCzas";
        public const string CechaNdoDni= "NDODni";
    }
}
