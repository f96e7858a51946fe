/*
 * Two night-work components take the same base from Tools.Podstawa and the same hours from
 * NocneWylicz.Nocne for the element's period and employee; only the percent differs.
 */
using Soneta;
using Soneta.Place;
using Soneta.Types;

namespace dorbenor.place.Norlador
{
    public class WynagrodzenieNocne
    {
        #region Wynagrodzenie nocne 30%
        [AddInAttribute("{7007FA81-A93C-4C30-8688-3F0F90C2F8FC}")] 
        public static void WyliczWynagrodzenieNocne(ref WypSkladnik skladnik, WypElement element)
        {
            skladnik.Podstawa1 = Tools.Podstawa(element);
            skladnik.Czas = NadgodzinyOkres.NocneWylicz.Nocne(element.Okres, element.Pracownik);
            // The fraction 9/30 gives 30%.
            skladnik.Procent = new Percent(9, 30);
        }
        #endregion

        #region Wynagrodzenie nocne 50%
        [AddInAttribute("{CD64AFCA-4A45-4061-9285-ECEA8768DC64}")]
        public static void WyliczWynagrodzenieNocne50(ref WypSkladnik skladnik, WypElement element)
        {
            skladnik.Podstawa1 = Tools.Podstawa(element);
            skladnik.Czas = NadgodzinyOkres.NocneWylicz.Nocne(element.Okres, element.Pracownik);
            // The fraction 1/2 gives 50%.
            skladnik.Procent = new Percent(1, 2);
        }
        #endregion
    }
}
