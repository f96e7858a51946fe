/*
 * Computes pay components for work on holidays and on Saturdays and Sundays. Both methods set the
 * base from Tools.Podstawa plus the function-allowance hourly amount and walk each date of the
 * component's period. They take the planned work time, on holidays and Sundays only the part
 * inside 06:00–24:00, skip days with a whole-day absence, subtract partial ones, and store the
 * summed time in Czas. The "Dodatek Sob Nd" feature and the employee calendar's
 * "PodwojneNadgodziny" flag decide whether each method pays and at what percent.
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
    public class WynagrodzeniePracaDniWolne
    {
        #region Wynagrodzenie za wypracowane w święta
        [AddInAttribute("{7B61BBE3-C324-4476-A84C-7D138F9C9D34}")]
        public static void WyliczPracaSwieta(ref WypSkladnik skladnik, WypElement element)
        {
            // When the element's "Dodatek Sob Nd" history at the payroll date reads true, this
            // component is zeroed, while the weekend method below pays only when the employee's
            // feature of that name is true. bool.Parse throws if the stored text is not a boolean.
            if (bool.Parse(element.Features.GetHistory("Dodatek Sob Nd")[element.Wyplata.Data].ToString()))
            {
                skladnik.Podstawa1 = DoubleCy.Zero;
                skladnik.Czas = Time.Zero;
                skladnik.Procent = Percent.Zero;
                return;
            }

            FromTo okres = skladnik.Okres;

            // The plan calculator is used here only to reach the employee's job calendar at period
            // start.
            KalkulatorPlanu kalk = new KalkulatorPlanu(element.Pracownik);
            kalk.LoadOkres(okres);

            skladnik.Podstawa1 = Tools.Podstawa(element) + WynagrodzenieFunkcja.DodatekFunkcyjnyKwotaDopodstawy(element.Pracownik, element.Okres);

            // The employee's own calendar supplies the PodwojneNadgodziny flag, but holidays are
            // found in the standard calendar.
            Kalendarz kal = kalk.Pracownik[okres.From].Etat.Kalendarz;//kalendarz na pracowniku 
            skladnik.Procent = new Percent(1.0m);

            KalkulatorKalendarza kalkKal = new KalkulatorKalendarza(KalendModule.GetInstance(kalk.Pracownik).Kalendarze.Standard);
            kalkKal.LoadOkres(okres);
            Time czasNadg = Time.Zero;
            foreach (Date dt in okres)
            {
                Dzien dz = kalkKal[dt];
                // A day is a holiday when its definition code in the standard calendar contains
                // "Ś".
                if (dz.Definicja.Kod.Contains("Ś"))
                {
                    DzienPlanu plan = element.Pracownik.DniPlanu[dt];
                    if (plan != null)
                    {
                        // Work before 06:00 is not counted. Example: a planned 04:00–14:00 shift
                        // gives 06:00–14:00, so 8 h.
                        FromTime przedzial = new FromTime(new Time(6, 00), new Time(24, 00));
                        Time nadg;
                        if (przedzial.IsIntersection(plan.Praca.OkresPracy()))
                        {
                            FromTime wspolnyPrzedzial = przedzial.Intersection(plan.Praca.OkresPracy());
                            // Intersecting with the window again gives the same span as
                            // wspolnyPrzedzial.
                            FromTime main = przedzial.Intersection(wspolnyPrzedzial);
                            nadg = main.Time;
                            if (nadg <= Time.Zero || nadg == Time.Empty)
                                continue;
                            //Przepuść nieobecności tego dnia
                            bool brakPracyNbc = false;
                            // A whole-day absence skips the day; a partial one is subtracted.
                            foreach (OkresNieobecności nb in element.Pracownik.Czasy.KalkPracy.Nieobecnosci(new FromTo(dt, dt), true))
                            {
                                Nieobecnosc nbc = (Nieobecnosc)nb;
                                if (nbc.Całodzienna())
                                {
                                    brakPracyNbc = true;
                                    break;
                                }
                                // Example: 8 h in the window less a 3 h absence leaves 5 h.
                                nadg -= nbc.Czas;
                            }
                            if (brakPracyNbc)
                                continue;


                            // Percent is one value for the whole component. It moves from 100% to
                            // 200% at the first holiday Sunday with hours, only when the flag is
                            // false, and the Procent check keeps it from changing again. The 200%
                            // then applies to every holiday hour summed in the period.
                            if (kal.Features.GetBool("PodwojneNadgodziny") == false && dt.DayOfWeek == DayOfWeek.Sunday && (skladnik.Procent == new Percent(1.0m)) && dz.Definicja.Kod.Contains("Ś") && nadg > Time.Zero)
                            {

                                skladnik.Procent = new Percent(2.0m);
                            }
                            czasNadg += nadg;
                        }
                    }
                }
            }
            // With no qualifying holiday hours, Czas is zero and Procent stays 100%.
            skladnik.Czas = czasNadg;

        }
        #endregion

        #region Wynagrodzenie za wypracowane w soboty Nd
        /// <summary>
        /// Liczenie nadgodzin pracy w soboty i niedzielę
        /// </summary>
        /// <param name="skladnik"></param>
        /// <param name="element"></param>
        [AddInAttribute("{50BBF914-DBBC-4657-A8AA-6B9088C80891}")]
        public static void WyliczPracaSobotaNiedziela(ref WypSkladnik skladnik, WypElement element)
        {
            FromTo okres = skladnik.Okres;
            KalkulatorPlanu kalk = new KalkulatorPlanu(element.Pracownik);
            kalk.LoadOkres(okres);
            // The base is set before either early return, so it stays on the component even when
            // no time is computed.
            skladnik.Podstawa1 = Tools.Podstawa(element) + WynagrodzenieFunkcja.DodatekFunkcyjnyKwotaDopodstawy(element.Pracownik, element.Okres);
            // When the calendar flag is true, the method returns at once and leaves Procent and
            // Czas as they came in.
            if (kalk.Pracownik[okres.From].Etat.Kalendarz.Features.GetBool("PodwojneNadgodziny") == false)
            {
                skladnik.Procent = new Percent(2);
            }
            else
            {
                return;
            }

            // The feature is read from the employee at the first day of the element's month; when
            // it is false, the method returns after setting base and 200%.
            if (element.Pracownik.Features.GetHistory("Dodatek Sob Nd").GetBool(element.Okres.ToYearMonth().FirstDay) == false)
            {
                return;
            }
            Time effHrs = Time.Zero;
            foreach (Date dt in okres)
            {
                Time pracaWolne = Time.Zero;
                DzienPlanu plan = element.Pracownik.DniPlanu[dt];
                if (plan != null)
                {
                    // Sundays count only work inside 06:00–24:00, Saturdays count the whole
                    // planned work time, and weekdays are skipped.
                    switch (dt.DayOfWeek)
                    {
                        case DayOfWeek.Sunday:
                            FromTime przedzial = new FromTime(new Time(06, 00), new Time(24, 00));
                            if (przedzial.IsIntersection(plan.Praca.OkresPracy()))
                            {
                                FromTime wspolnyPrzedzial = przedzial.Intersection(plan.Praca.OkresPracy());
                                FromTime main = przedzial.Intersection(wspolnyPrzedzial);
                                pracaWolne = main.Time;
                            }
                            break;
                        case DayOfWeek.Saturday:
                            pracaWolne = plan.Praca.Czas;
                            break;
                        default:
                            // Inside the switch, continue moves on to the next date of the
                            // foreach.
                            continue;
                    }
                    if (pracaWolne <= Time.Zero || pracaWolne == Time.Empty)
                        continue;
                    //Przepuść nieobecności tego dnia
                    bool brakPracyNbc = false;
                    // As with holidays, a whole-day absence drops the day; a partial one is subtracted.
                    foreach (OkresNieobecności nb in element.Pracownik.Czasy.KalkPracy.Nieobecnosci(new FromTo(dt, dt), true))
                    {
                        Nieobecnosc nbc = (Nieobecnosc)nb;
                        if (nbc.Całodzienna())
                        {
                            brakPracyNbc = true;
                            break;
                        }
                        pracaWolne -= nbc.Czas;
                    }
                    if (brakPracyNbc)
                        continue;

                    // Example: 8 h on Saturday plus a Sunday 04:00–12:00 shift, which counts as 6
                    // h, gives 14 h.
                    effHrs += pracaWolne;
                }

            }
            skladnik.Czas = effHrs;



        }
        #endregion
    }
}
