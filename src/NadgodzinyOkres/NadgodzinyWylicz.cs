using System;
using Soneta.Business;
using Soneta.Types;
using Soneta.Kalend;
using Soneta.Kadry;
using Soneta.Place;
using Soneta.Tools;
using Soneta.KadryPlace;
using System.Linq.Expressions;
using Soneta.KalendPlace;


namespace dorbenor.place.Norlador.NadgodzinyOkres
{
    /// <summary>
    /// Works out overtime for a period by splitting it into a daily part and a periodic part, which
    /// may come from different settlement periods.
    /// </summary>
    public class NadgodzinyWylicz
    {
        /// <summary>
        /// Na podstawie dnia oblicza okres rozliczenia nadgodzin
        /// </summary>
        /// <param name="dobowe">Okres nadgodzin dobowych/okresowych</param>
        /// <param name="okresowe">Out - okres dla nadgodzin okresowych</param>
        /// <param name="prac">Pracownik</param>
        static void OkresRozliczeniowyNadgodzinOkresowych(ref FromTo dobowe, out FromTo okresowe, Pracownik prac)
        {

            KalendarzBase kalend = prac[dobowe.To].Etat.Kalendarz;

            // jeżeli kalendarz nie ma ustawionch nadgodzin okresowych to nie ma sensu liczyć na nowo. 
            // Nie będzie odzielnych pozycji na liście.
            // To samo będzie w nadgodzinach.
            FromTo okresZatrudnienia = prac[dobowe.To].Etat.OkresZatrudnienia;
            // With periodic settlement off, the periodic period equals the daily one, and callers
            // then take the full calculation for one period.
            if (kalend.Nadgodziny.DoboweMiesiecznie == false)
            {
                okresowe = dobowe;
                return;
            }
            okresowe = OkresRozliczeniowyOkresowych(okresZatrudnienia, dobowe, kalend.Nadgodziny.OdDnia, kalend.Nadgodziny.Rocznie, kalend.Nadgodziny.Okres);
            // Periodic overtime is counted only in the call whose day falls on the last day of the
            // periodic period; any other day gets an empty periodic period.
            if (okresowe.To != dobowe.To)
            {
                okresowe = FromTo.Empty;
            }

        }

        /// <summary>
        /// Wyliczenie okresu okresowych wg kalendarza
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException"></exception>
        static FromTo OkresRozliczeniowyOkresowych(FromTo okresZatrudnienia, FromTo dobowe, Date początek, bool cięcieRoczne,
                int miesiące)
        {
            if (miesiące <= 0)
                throw new ArgumentOutOfRangeException("miesiące");

            // The month count checked above is overridden here, so every periodic period is one
            // month long whatever the calendar says.
            miesiące = 1;
            // With no start date the months are counted from January 1900.
            YearMonth base_ym = (początek == Date.Empty) ? new YearMonth(1900, 1) :
                new YearMonth(początek);

            if (cięcieRoczne)
            {
                // With yearly cutting the count restarts in January of the year of dobowe.To, so
                // no period crosses a year boundary.
                if (base_ym.Year < dobowe.To.Year)
                    base_ym = new YearMonth(dobowe.To.Year, 1);
            }
            // Example with base 2024-01 and dobowe.To in 2024-05: the difference is 4, plus one
            // gives 5, so d is 2024-05 and f is 2024-05.
            int okres_miesiąca = ((new YearMonth(dobowe.To) - base_ym) / miesiące) + 1;
            YearMonth d = base_ym + (okres_miesiąca * miesiące) - 1;
            YearMonth f = d - miesiące + 1;

            // The period is trimmed to the employment period, so it can be shorter than a whole
            // month or come out empty.
            FromTo result = new FromTo(f.FirstDay, d.LastDay) * okresZatrudnienia;
            if (cięcieRoczne)
                result *= FromTo.Year(dobowe.To);
            return result;
        }

        static ZestawienieNadgodzin Nadgodziny(FromTo okres, Pracownik prac)
        {
            return Nadgodziny(okres, KalkulatorNadgodzin.TrybRozliczaniaNadgodzin.Pełny, prac);
        }

        /// <summary>
        /// The calculator is given Time.Zero as the last argument of Nadgodziny.
        /// </summary>
        static ZestawienieNadgodzin Nadgodziny(FromTo okres, KalkulatorNadgodzin.TrybRozliczaniaNadgodzin trybRozliczania, Pracownik prac)
        {
            KalkulatorNadgodzin knadg = new KalkulatorNadgodzin(new KalkulatorPracownika(prac).KalkPracy) { TrybRozliczania = trybRozliczania };
            return knadg.Nadgodziny(okres, Time.Zero);
        }

        public static ZestawienieNadgodzin NadgodzinyDobaOkres(WypElement element, WypSkladnik składnik)
        {
            FromTo okres = składnik.Okres;
            FromTo okresOkresowe;
            // ustal okres dla nadgodzing dobowych i okresowych
            OkresRozliczeniowyNadgodzinOkresowych(ref okres, out okresOkresowe, element.Pracownik);
            // An empty period returns zero instead of calling the calculator.
            if (okres == FromTo.Empty)
                return ZestawienieNadgodzin.Zero;

            if (okres == okresOkresowe) // nadgodziny doboowe i okresowe z tego samego okresu
                return Nadgodziny(okres, element.Pracownik);
            else //nadgodziny z dwóch ("sąsednich") okresów
            {
                // The periods differ, so daily overtime comes from okres and periodic overtime
                // from the other period; neither part is counted twice.
                var nadg = Nadgodziny(okres, KalkulatorNadgodzin.TrybRozliczaniaNadgodzin.TylkoDobowe, element.Pracownik);
                if (okresOkresowe != FromTo.Empty)
                    nadg += Nadgodziny(okresOkresowe, KalkulatorNadgodzin.TrybRozliczaniaNadgodzin.TylkoOkresowe, element.Pracownik);
                return nadg;
            }
        }

        /// <summary>
        /// Same as the overload above, but for an explicitly given period instead of the
        /// component's period.
        /// </summary>
        public static ZestawienieNadgodzin NadgodzinyDobaOkres(WypElement element, WypSkladnik składnik, FromTo okres)
        {
            FromTo okresOkresowe;
            // ustal okres dla nadgodzing dobowych i okresowych
            OkresRozliczeniowyNadgodzinOkresowych(ref okres, out okresOkresowe, element.Pracownik);
            if (okres == FromTo.Empty)
                return ZestawienieNadgodzin.Zero;

            if (okres == okresOkresowe) // nadgodziny doboowe i okresowe z tego samego okresu
                return Nadgodziny(okres, element.Pracownik);
            else //nadgodziny z dwóch ("sąsednich") okresów
            {
                var nadg = Nadgodziny(okres, KalkulatorNadgodzin.TrybRozliczaniaNadgodzin.TylkoDobowe, element.Pracownik);
                if (okresOkresowe != FromTo.Empty)
                    nadg += Nadgodziny(okresOkresowe, KalkulatorNadgodzin.TrybRozliczaniaNadgodzin.TylkoOkresowe, element.Pracownik);
                return nadg;
            }
        }

        /// <summary>
        /// The parameter is copied because the helper takes the period by ref.
        /// </summary>
        public static ZestawienieNadgodzin NadgodzinyDobaOkres(FromTo okres_p, Pracownik pracownik)
        {
            var okres = okres_p;
            FromTo okresOkresowe;
            // ustal okres dla nadgodzing dobowych i okresowych
            OkresRozliczeniowyNadgodzinOkresowych(ref okres, out okresOkresowe, pracownik);
            if (okres == FromTo.Empty)
                return ZestawienieNadgodzin.Zero;

            if (okres == okresOkresowe) // nadgodziny doboowe i okresowe z tego samego okresu
                return Nadgodziny(okres, pracownik);
            else //nadgodziny z dwóch ("sąsednich") okresów
            {
                var nadg = Nadgodziny(okres, KalkulatorNadgodzin.TrybRozliczaniaNadgodzin.TylkoDobowe, pracownik);
                if (okresOkresowe != FromTo.Empty)
                    nadg += Nadgodziny(okresOkresowe, KalkulatorNadgodzin.TrybRozliczaniaNadgodzin.TylkoOkresowe, pracownik);
                return nadg;
            }
        }

    }
}
