/*
 * Computes a function allowance and supplies helpers that turn allowances into hourly amounts for
 * other components' bases. WyliczWynagrodzenieFunkcja applies the allowance percent to the monthly
 * pay for the norm, then takes off half the pay for hours of two named absence kinds. The two
 * helpers read the employee's allowances for the period and divide by the statutory monthly norm
 * scaled by the job's Wymiar. DodatekFunkcyjnyKwotaDopodstawy is added to the holiday, weekend and
 * deviation bases elsewhere in this document.
 */
using System;
using System.Linq;
using Soneta;
using Soneta.Kadry;
using Soneta.Kalend;
using Soneta.Place;
using Soneta.Types;

namespace dorbenor.place.Norlador
{
    public class WynagrodzenieFunkcja
    {
        #region Dodatek funkcyjny
        [AddInAttribute("{801232EA-7765-4654-84F7-880CEAD084E2}")] 
        public static void WyliczWynagrodzenieFunkcja(ref WypSkladnik skladnik, WypElement element)
        {
            // The element must be a WypElementDodatek, or the cast throws.
            Percent procent = ((WypElementDodatek)element).DodHistoria.Procent;
            Time effHrs = Time.Zero;
            FromTo okres = element.Okres;
            foreach (OkresNieobecności nb in element.Pracownik.Czasy.Nieobecnosci(okres, true))
            {
                // Only absences whose definition name matches one of these two strings add hours;
                // all other absences are ignored.
                switch (nb.Definicja.Nazwa)
                {
                    case "Zwolnienie od pracy - siła wyższa (dni)":
                    case "Zwolnienie od pracy - siła wyższa(godz.)":
                        // A one-day absence with a recorded norm adds that norm; a longer absence,
                        // or one with an empty norm, adds the employee's norm time over the
                        // absence's own period.
                        effHrs += nb.Okres.Days == 1 && ((Nieobecnosc)nb).Norma != Time.Empty ? ((Nieobecnosc)nb).Norma : element.Pracownik.Czasy.Norma(nb.Okres).Czas;
                        break;
                }
            }
            // The full allowance is the hourly rate at period end times the norm hours of the
            // component's period times the percent.
            DoubleCy szerokoscStanowiska = Tools.StawkaZaszeregowania1h(element.Pracownik, element.Okres.To, false)
                * element.Pracownik.Czasy.Norma(skladnik.Okres).Czas * procent;

            // Example: a full allowance of 2000, a norm of 160 h and 16 h of such absence give
            // 2000/160*16*0.5 = 100, so Podstawa1 becomes 1900.
            DoubleCy funkcyjny = szerokoscStanowiska / element.Pracownik.Czasy.Norma(okres).Czas * effHrs * 0.5m;

            skladnik.Podstawa1 = szerokoscStanowiska - funkcyjny;
            skladnik.Procent= procent;
        }
        #endregion

        #region liczenie podstawy pod kolejne składniki funkcja
        public static DoubleCy DodatekFunkcyjnyKwotaDopodstawy(Pracownik pracownik, FromTo okres)
        {
            Dodatek[] dodatki = pracownik.Dodatki.Cast<Dodatek>().ToArray();
            Percent procent = Percent.Zero;
            //Stawka
            double szerokoscStanowiska = double.Parse(pracownik[okres.To].Etat.Zaszeregowanie.Stawka.Value.ToString(System.Globalization.CultureInfo.CurrentCulture));

            // The norm comes from the statutory calculator for the period's month; a zero norm
            // returns zero before anything is divided by it.
            CzasDni norma = KalkulatorKodeksowy.Norma(okres.ToYearMonth());
            if (norma.Czas == Time.Zero)
            {
                return DoubleCy.Zero;
            }
            // Example: a rate of 4800, a 160 h norm and a Wymiar of 1/2 give 4800 / 80 = 60 per
            // hour.
            double szerokoscStanowiskaHrs = szerokoscStanowiska / 
                (norma.Czas.TotalHours * pracownik[okres.To].Etat.Wymiar);
            //szerokosc stanowiska

            foreach (Dodatek dodatek in dodatki)
            {
                // An allowance counts only if its history entry at period end covers the whole
                // period and its element has this fixed Guid; a later match overwrites an earlier
                // one's percent.
                if (dodatek.Historia[okres.To].Okres.Contains(okres) && dodatek.Historia[okres.To]?.Element?.Guid == new Guid("54865ffe-b5c2-4cc0-b794-e92fe5c5f310"))
                {
                    // A matching allowance with no element or algorithm at period start makes the
                    // whole result zero, as does a percent of zero or less.
                    if (dodatek.Historia[okres.From]?.Element?.Algorytm == null)
                    {
                        return DoubleCy.Zero;
                    }
                    procent = dodatek.Historia[okres.From].Procent;//Procent
                    if (procent <= Percent.Zero)
                    {
                        return DoubleCy.Zero;
                    }
                }
            }

            // Example: 60 per hour at 20% gives 12.
            return new DoubleCy(szerokoscStanowiskaHrs * procent);
        }
        /// <summary>
        /// Sums every allowance whose element Guid equals the given string and whose history at
        /// period end covers the period, taking each amount per norm hour; new Guid throws on a
        /// malformed string.
        /// </summary>
        public static DoubleCy DodatekKwotowyDoPodstawy(Pracownik pracownik, FromTo okres, string guid)
        {
            Dodatek[] dodatki = pracownik.Dodatki.Cast<Dodatek>().ToArray();
            double sumaDodatki = 0.0;

            CzasDni norma = KalkulatorKodeksowy.Norma(okres.ToYearMonth());

            foreach (Dodatek dodatek in dodatki)
            {
                if (dodatek.Historia[okres.To].Okres.Contains(okres))
                {
                    if (dodatek.Historia[okres.To]?.Element?.Guid == new Guid(guid))
                    {
                        // Example: an amount of 800 with a 160 h norm at full Wymiar adds 5.
                        sumaDodatki += (double)dodatek.Historia[okres.To].Podstawa.Value / (norma.Czas.TotalHours * pracownik[okres.To].Etat.Wymiar);//Dodatek proporcjonalnie do miesiąca
                    }
                }
            }
            // When no allowance matches, the result is zero.
            return new DoubleCy(sumaDodatki);
        }
        #endregion
    }
}
