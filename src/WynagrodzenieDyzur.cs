/*
 * Works out an on-call pay component. It counts the plan days in the element's period that carry a
 * zone of the session's "Duty" definition, paying 200 for each working day and 400 for each other
 * day.
 */
using System.Linq;
using Soneta;
using Soneta.Business;
using Soneta.Kalend;
using Soneta.Place;
using Soneta.Types;

namespace dorbenor.place.Norlador
{
    public class WynagrodzenieDyzur
    {
        #region Dodatek dyzur
        [AddInAttribute("{2807F044-BA10-49E8-A298-D32B0E23E51B}")]
        public static void WyliczWynagrodzenieDyzur(ref WypSkladnik skladnik, WypElement element)
        {
            int ilośćDni = 0;
            int ilośćDniWolnych = 0;
            DefinicjaStrefy defDuty = KalendModule.GetInstance(skladnik.Session).DefinicjeStref["Duty"];

            // With no "Duty" zone definition in the session, the method returns and leaves
            // skladnik unchanged.
            if (defDuty == null)
                return;

            foreach (DzienPlanu dp in element.Pracownik.DniPlanu[element.Okres])
            {
                // The negated All is true when at least one zone of the day uses the Duty
                // definition, so a day with several such zones still counts once.
                if (!dp.Strefy.All(strefa => strefa.Definicja != defDuty))
                {
                    if (dp.Definicja.Typ != TypDnia.Pracy)
                        ilośćDniWolnych++;
                    else
                        ilośćDni++;
                }
            }

            // Example: 3 working days and 2 free days give 3*200 + 2*400 = 1400, with Ilosc set to
            // 5.
            skladnik.Podstawa1 = new DoubleCy(ilośćDni * 200.0 + ilośćDniWolnych * 400.0);
            skladnik.Ilosc = ilośćDni + ilośćDniWolnych;
        }
        #endregion
    }
}
