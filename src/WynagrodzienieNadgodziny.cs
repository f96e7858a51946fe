/*
 * Sets overtime pay components, each with a base, a percent and a time. The plain 50% and 100%
 * variants take N50 or N100 from NadgodzinyDobaOkres for the element. The _Okres variants add
 * those values month by month over the calendar year of the element's start, with the base taken
 * over the list period. The last two methods take their time from Tools helpers for deviation
 * hours; the first of these also adds the function allowance and the "Bonjezyk" allowance to its
 * base.
 */
using Soneta;
using Soneta.Kadry;
using Soneta.Kalend;
using Soneta.Place;
using Soneta.Types;

namespace dorbenor.place.Norlador
{
    public class WynagrodzienieNadgodziny
    {
        #region Wynagrodzenie za Nadgodziny 50%
        [AddInAttribute("{B535FF42-373A-47BA-BCF3-DF4BD8F49290}")] 
        public static void WyliczWynagrodzenie50(ref WypSkladnik skladnik, WypElement element)
        {
            // Only this 50% variant takes its base from the statutory-norm helper; the other
            // variants use Tools.Podstawa.
            skladnik.Podstawa1 = Tools.PodstawaNormaKodeksowa(element);
            skladnik.Procent = new Percent(1, 2);

            NadgodzinyOkres.ZestawienieNadgodzin nadgodziny = NadgodzinyOkres.NadgodzinyWylicz.NadgodzinyDobaOkres(element,skladnik);
            skladnik.Czas = nadgodziny.N50;
        }

        [AddInAttribute("{AB6809F2-B75E-4182-90A8-380B332E1254}")] 
        public static void WyliczWynagrodzenie50_Okres(ref WypSkladnik skladnik, WypElement element)
        {
            skladnik.Podstawa1 = Tools.Podstawa(element,element.OkresListy);
            skladnik.Procent = new Percent(1, 2);

            // The span runs from the first to the last day of the year containing the element's
            // start.
            FromTo okresListy = new FromTo(element.Okres.From.FirstDayYear(), element.Okres.From.LastDayYear());

            foreach (FromTo okres in okresListy.ToPeriods().BreakByMonth())
            {
                NadgodzinyOkres.ZestawienieNadgodzin nadgodziny = NadgodzinyOkres.NadgodzinyWylicz.NadgodzinyDobaOkres(element, skladnik, okres);
                // Czas grows with +=, so the monthly amounts add onto whatever Czas the component
                // held on entry. Example: months giving 2 h, 0 h and 3 h add 5 h.
                skladnik.Czas += nadgodziny.N50;
            }
        }
        #endregion

        #region Wynagrodzenie za Nadgodziny 100%
        [AddInAttribute("{D8C45D59-0951-491E-8757-A65B9D28108A}")] 
        public static void WyliczWynagrodzenie100(ref WypSkladnik skladnik, WypElement element)
        {
            skladnik.Podstawa1 = Tools.Podstawa(element);
            skladnik.Procent = new Percent(1);

            NadgodzinyOkres.ZestawienieNadgodzin nadgodziny = NadgodzinyOkres.NadgodzinyWylicz.NadgodzinyDobaOkres(element,skladnik);
            skladnik.Czas = nadgodziny.N100;
        }

        [AddInAttribute("{90F676DB-100E-435F-B0A6-0AE50BB79509}")] 
        public static void WyliczWynagrodzenie100_Okres(ref WypSkladnik skladnik, WypElement element)
        {
            skladnik.Podstawa1 = Tools.Podstawa(element, element.OkresListy);
            skladnik.Procent = new Percent(1);

            FromTo okresListy = new FromTo(element.Okres.From.FirstDayYear(), element.Okres.From.LastDayYear());

            foreach (FromTo okres in okresListy.ToPeriods().BreakByMonth())
            {
                NadgodzinyOkres.ZestawienieNadgodzin nadgodziny = NadgodzinyOkres.NadgodzinyWylicz.NadgodzinyDobaOkres(element, skladnik, okres);
                // Adds N100 by month in the same way as the 50% yearly variant.
                skladnik.Czas += nadgodziny.N100;
            }
        }
        #endregion

        #region Wynagrodzenie za odchylki
        [AddInAttribute("{EBA0F327-04E3-43D5-9324-5ADDA236834B}")] 
        public static void WyliczWynagrodzenieOdchylki(ref WypSkladnik skladnik, WypElement element)
        {
            // The base is the pay for the component's month plus the function allowance per hour
            // plus the "Bonjezyk" allowance value; no percent is set here.
            skladnik.Podstawa1 = Tools.Podstawa(element, skladnik.Okres.ToYearMonth()) + WynagrodzenieFunkcja.DodatekFunkcyjnyKwotaDopodstawy(element.Pracownik, element.Okres) + Tools.GetDodatkiWartosc(element.Pracownik, "Bonjezyk", skladnik.Okres);

            skladnik.Czas = Tools.OdchyłkiDoNadgodzin(element.Okres, element.Pracownik);
        }
        #endregion



        #region Wynagrodzenie za Nadgodziny 100% bez doplaty
        [AddInAttribute("{C9B2CEDA-BA81-42A0-86AC-41E853F22F4A}")] 
        public static void WyliczWynagrodzenieNadgodzinyBezDoplaty(ref WypSkladnik skladnik, WypElement element)
        {
            skladnik.Podstawa1 = Tools.Podstawa(element);
            skladnik.Procent = new Percent(1);

            // Pays at 100% for the time returned by the no-supplement deviation helper.
            skladnik.Czas = Tools.OdchyłkiDoNadgodzinBezDoplaty(element.Okres,element.Pracownik);

        }
        #endregion


    }
}
