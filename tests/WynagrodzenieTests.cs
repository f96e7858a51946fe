/*
 * Runs the payroll algorithms the host calls, each with the component passed by ref and a March
 * element, and checks what they write into the component: Podstawa1, Czas, Procent or Ilosc. Each
 * test builds a fresh fixture and adds plan or work days, absences, holidays, features or
 * allowances for its case, expecting values worked from the hourly rate of 30. Where a feature or
 * a missing definition should switch an algorithm off, a second run or a separate test checks that
 * the component is left empty or unchanged.
 */
using System;
using System.Reflection;
using Soneta;
using Soneta.Kadry;
using Soneta.KadryPlace;
using Soneta.Kalend;
using Soneta.Place;
using Soneta.Types;
using Xunit;
using static dorbenor.place.Norlador.Tests.Dane;

namespace dorbenor.place.Norlador.Tests
{
    /// <summary>
    /// Algorytmy, które host wywołuje dla składnika; stawka godzinowa danych to 5040 / 168 h = 30.
    /// </summary>
    public class WynagrodzenieTests
    {
        [Fact]
        public void Dyzur_DniPracyPo200_DzienWolny400()
        {
            var dane = new Dane();
            // A zone named Duty with code DY and a random identifier; the next test shows that the
            // same code under another name gives nothing.
            var duty = dane.Strefa("Duty", "DY", false);
            // 3 i 4 marca to dni pracy, 8 marca sobota: 2 × 200 + 400 = 800, 3 dni
            dane.Plan(3, S(duty, 16, 8));
            dane.Plan(4, S(duty, 16, 8));
            // 5 March has only a Praca plan, so it adds neither money nor a day.
            dane.Plan(5, S(dane.Praca, 8, 8));
            dane.Plan(8, S(duty, 8, 12));
            var skladnik = dane.Skladnik();

            WynagrodzenieDyzur.WyliczWynagrodzenieDyzur(ref skladnik, dane.Element());

            // Podstawa1 holds the whole amount and Ilosc the number of duty days.
            Assert.Equal(800.0, skladnik.Podstawa1.Value);
            Assert.Equal(3, skladnik.Ilosc);
        }

        [Fact]
        public void Dyzur_BezDefinicjiDuty_SkladnikBezZmian()
        {
            var dane = new Dane();
            // The same code DY but named Dyżur: with no Duty definition, Podstawa1 keeps its
            // preset 123 and Ilosc stays 0.
            dane.Plan(3, S(dane.Strefa("Dyżur", "DY", false), 16, 8));
            var skladnik = dane.Skladnik();
            // The value is preset so that an untouched component can be told apart from one the
            // algorithm has reset.
            skladnik.Podstawa1 = new DoubleCy(123.0);

            WynagrodzenieDyzur.WyliczWynagrodzenieDyzur(ref skladnik, dane.Element());

            Assert.Equal(123.0, skladnik.Podstawa1.Value);
            Assert.Equal(0, skladnik.Ilosc);
        }

        [Fact]
        public void Funkcja_StawkaRazyNormaRazyProcent_MniejPolowaZaSileWyzsza()
        {
            var dane = new Dane();
            // A whole-day force majeure absence on Thursday 20 March; its hours are taken from
            // that day's 8 h plan.
            dane.Nieobecnosc("Zwolnienie od pracy - siła wyższa (dni)", 20, Time.Empty);
            // The hourly force majeure absence carries its own norm of 4 h, which is what gets
            // deducted.
            dane.Nieobecnosc("Zwolnienie od pracy - siła wyższa(godz.)", 21, H(4)).Norma = H(4);
            // Annual leave on 24 March is not part of the 12 h deducted.
            dane.Nieobecnosc("Urlop wypoczynkowy", 24, Time.Empty);
            var skladnik = dane.Skladnik();

            // The element's history carries only a 50% percent, with no base amount set.
            WynagrodzenieFunkcja.WyliczWynagrodzenieFunkcja(ref skladnik, dane.Element(new DodHistoria { Procent = new Percent(0.5m) }));

            // 30 × 168 h × 50% = 2520; siła wyższa: 8 h z planu 20 marca + własna norma 4 h 21 marca,
            // 2520 / 168 h × 12 h × 0,5 = 90; 2520 − 90 = 2430
            Assert.Equal(2430.0, skladnik.Podstawa1.Value, 6);
            // The component keeps the element's percent as well as the reduced amount.
            Assert.Equal(new Percent(0.5m), skladnik.Procent);
        }

        [Fact]
        public void Nocne_GodzinyWOknieNocnym_DoLimituDnia_ZestawienieIDzienPoNim()
        {
            var dane = new Dane();
            dane.Kalendarz.Nocne.Od = H(22);
            dane.Kalendarz.Nocne.Do = H(6);
            dane.Kalendarz.Nocne.Limit = H(7);
            // Rozliczaj is switched on together with the 22:00-06:00 window and the 7 h limit.
            dane.Kalendarz.Nocne.Rozliczaj = true;
            // 3 marca 20:00-06:00: 8 h w oknie 22:00-06:00, limit 7 h; 4 marca 04:00-12:00: 2 h
            dane.Pracuj(3, P(dane.Praca, 20, 10));
            dane.Pracuj(4, P(dane.Praca, 4, 8));
            // zestawienie 10-11 marca z 3 h strefy nocnej hosta, zaraz po nim 12 marca 22:00-24:00: 2 h
            dane.Pracownik.Zestawienia.Add(new ZestawieniePracy(new FromTo(Dzien(10), Dzien(11)), S(dane.Kalend.DefinicjeStref[DefinicjaStrefy.Nocne], 22, 3)));
            dane.Pracuj(12, P(dane.Praca, 22, 2));
            var skladnik = dane.Skladnik();
            var skladnik50 = dane.Skladnik();

            WynagrodzenieNocne.WyliczWynagrodzenieNocne(ref skladnik, dane.Element());
            WynagrodzenieNocne.WyliczWynagrodzenieNocne50(ref skladnik50, dane.Element());

            // 7 h + 2 h + 3 h + 2 h = 14 h; both variants give the same rate and hours and differ
            // only in 30% versus 50%.
            Assert.Equal((30.0, H(14), new Percent(0.3m)), (skladnik.Podstawa1.Value, skladnik.Czas, skladnik.Procent));
            Assert.Equal((30.0, H(14), new Percent(0.5m)), (skladnik50.Podstawa1.Value, skladnik50.Czas, skladnik50.Procent));
        }

        [Fact]
        public void Swieta_OdSzostejWSwietaStandardu_NiedzielaPo200_BezCzasuNieobecnosci()
        {
            var dane = new Dane();
            // Holidays go into the host's standard calendar, not the fixture's Kalendarz; 13 March
            // is not among them, so its plan adds nothing.
            dane.Kalend.Kalendarze.Standard.Święta.AddRange(new[] { Dzien(5), Dzien(9), Dzien(12) });
            dane.Plan(5, S(dane.Praca, 4, 8));
            dane.Plan(9, S(dane.Praca, 8, 4));
            dane.Plan(12, S(dane.Praca, 8, 8));
            dane.Nieobecnosc("Wyjście", 12, H(1));
            dane.Plan(13, S(dane.Praca, 8, 8));
            var element = dane.Element();
            var skladnik = dane.Skladnik();

            WynagrodzeniePracaDniWolne.WyliczPracaSwieta(ref skladnik, element);

            // 5 marca 06:00-12:00 = 6 h, niedziela 9 marca 4 h (200%), 12 marca 8 h bez 1 h nieobecności
            Assert.Equal((30.0, H(17), new Percent(2m)), (skladnik.Podstawa1.Value, skladnik.Czas, skladnik.Procent));

            // Here the feature is set on the element, and it switches the holiday pay off
            // entirely: no rate, no time and no percent.
            element.Features.Set("Dodatek Sob Nd", true);
            skladnik = dane.Skladnik();
            WynagrodzeniePracaDniWolne.WyliczPracaSwieta(ref skladnik, element);
            Assert.Equal((0.0, Time.Zero, Percent.Zero), (skladnik.Podstawa1.Value, skladnik.Czas, skladnik.Procent));
        }

        [Fact]
        public void SobotaNiedziela_Po200_TylkoZCechaPracownika()
        {
            var dane = new Dane();
            dane.Plan(8, S(dane.Praca, 8, 5));
            dane.Plan(9, S(dane.Praca, 4, 6));
            dane.Plan(15, S(dane.Praca, 8, 8));
            dane.Nieobecnosc("Urlop wypoczynkowy", 15, Time.Empty);
            dane.Nieobecnosc("Wyjście", 8, H(1));
            dane.Plan(10, S(dane.Praca, 8, 8));
            var skladnik = dane.Skladnik();

            WynagrodzeniePracaDniWolne.WyliczPracaSobotaNiedziela(ref skladnik, dane.Element());
            // Without the employee feature the rate and 200% are still filled in, but no hours
            // are.
            Assert.Equal((30.0, Time.Zero, new Percent(2m)), (skladnik.Podstawa1.Value, skladnik.Czas, skladnik.Procent));

            // This time the feature goes on the employee, not on the element as in the holiday
            // test, and it turns the hours on.
            dane.Pracownik.Features.Set("Dodatek Sob Nd", true);
            skladnik = dane.Skladnik();
            WynagrodzeniePracaDniWolne.WyliczPracaSobotaNiedziela(ref skladnik, dane.Element());
            // sobota 8 marca cały plan 5 h bez 1 h wyjścia, niedziela 9 marca od 06:00 do 10:00 4 h, sobota 15 marca z urlopem pominięta
            Assert.Equal((30.0, H(8), new Percent(2m)), (skladnik.Podstawa1.Value, skladnik.Czas, skladnik.Procent));
            // host ładuje algorytm po identyfikatorze, który musi być GUID-em
            Guid.Parse(typeof(WynagrodzeniePracaDniWolne).GetMethod(nameof(WynagrodzeniePracaDniWolne.WyliczPracaSobotaNiedziela)).GetCustomAttribute<AddInAttribute>().Id);
        }

        [Fact]
        public void Nadgodziny_MiesiacDobowe50i100()
        {
            var dane = new Dane();
            dane.Pracuj(3, P(dane.Praca, 8, 10));
            dane.Pracuj(4, P(dane.Praca, 8, 6));
            dane.Pracuj(8, P(dane.Praca, 8, 5));
            var skladnik50 = dane.Skladnik();
            var skladnik100 = dane.Skladnik();

            WynagrodzienieNadgodziny.WyliczWynagrodzenie50(ref skladnik50, dane.Element());
            // The two algorithms get separate components but read the same March work days.
            WynagrodzienieNadgodziny.WyliczWynagrodzenie100(ref skladnik100, dane.Element());

            // 3 marca 10 h przy planie 8 h: 2 h 50%; sobota 8 marca 5 h: 100%; 4 marca krócej: bez wpływu
            Assert.Equal((30.0, H(2), new Percent(0.5m)), (skladnik50.Podstawa1.Value, skladnik50.Czas, skladnik50.Procent));
            Assert.Equal((30.0, H(5), new Percent(1m)), (skladnik100.Podstawa1.Value, skladnik100.Czas, skladnik100.Procent));
        }

        [Fact]
        public void Nadgodziny_RokSumujeMiesiace()
        {
            var dane = new Dane();
            dane.Pracuj(new Date(2025, 2, 3), P(dane.Praca, 8, 10));
            dane.Pracuj(new Date(2025, 2, 8), P(dane.Praca, 8, 5));
            dane.Pracuj(3, P(dane.Praca, 8, 11));
            dane.Pracuj(8, P(dane.Praca, 8, 3));
            var skladnik50 = dane.Skladnik();
            var skladnik100 = dane.Skladnik();

            // The _Okres variants reach back to February even though the component itself is for
            // March.
            WynagrodzienieNadgodziny.WyliczWynagrodzenie50_Okres(ref skladnik50, dane.Element());
            WynagrodzienieNadgodziny.WyliczWynagrodzenie100_Okres(ref skladnik100, dane.Element());

            // 50%: luty 2 h + marzec 3 h; 100%: soboty 5 h w lutym + 3 h w marcu
            Assert.Equal((30.0, H(5)), (skladnik50.Podstawa1.Value, skladnik50.Czas));
            Assert.Equal((30.0, H(8)), (skladnik100.Podstawa1.Value, skladnik100.Czas));
        }

        [Fact]
        public void Odchylki_PracaNieobecnosciNdoPonadNorme_PodstawaZDodatkami()
        {
            var dane = new Dane();
            // Bonjezyk has a code but no Guid; 336 over 168 h gives the 2 in the expected base.
            dane.Dodatek(new DefinicjaElementu { Kod = "Bonjezyk" }, 336m);
            var funkcyjny = dane.Funkcyjny(0.5m);
            dane.Pracuj(3, P(dane.Praca, 8, 10));
            dane.Pracuj(4, P(dane.Praca, 8, 4));
            dane.Nieobecnosc("Wyjście", 4, H(3));
            // A work day with no zones; together with the leave below, the expected total counts
            // it as its 8 h plan, neither over nor under.
            dane.Pracuj(5);
            dane.Nieobecnosc("Urlop wypoczynkowy", 5, Time.Empty);
            // The TOPP zone exists because the fixture is built with topp left true.
            dane.Pracuj(6, P(dane.Praca, 8, 8), P(dane["NDO"], 16, 1), P(dane["WODF"], 17, 1), P(dane["TOPP"], 18, 1));
            var skladnik = dane.Skladnik();

            // The element carries the function allowance's history, which supplies its 50%.
            WynagrodzienieNadgodziny.WyliczWynagrodzenieOdchylki(ref skladnik, dane.Element(funkcyjny));

            // 3 marca +2 h, 4 marca 4 h + 3 h nieobecności −1 h, 5 marca urlop = plan 8 h, 6 marca 8 h + 3 h NDO/WODF/TOPP +3 h
            // podstawa: 30 + 30 × 50% funkcyjnego + 336 / 168 h Bonjezyk = 47
            Assert.Equal((47.0, H(4)), (skladnik.Podstawa1.Value, skladnik.Czas));
        }

        [Fact]
        public void NadgodzinyBezDoplaty_SwietoInneNizNiedziela()
        {
            var dane = new Dane();
            dane.Kalendarz.Święta.AddRange(new[] { Dzien(5), Dzien(9) });
            // Both the holidays and the NadgodzinyBezDoplaty feature are set on the fixture's own
            // calendar.
            dane.Kalendarz.Features.Set("NadgodzinyBezDoplaty", true);
            // The 8 h of Praca are left out; only NDO 1 h and NP 2 h on the holiday count.
            dane.Pracuj(5, P(dane.Praca, 8, 8), P(dane["NDO"], 16, 1), P(dane["NP"], 17, 2));
            dane.Pracuj(9, P(dane["NP_"], 8, 2));
            dane.Pracuj(6, P(dane["NP"], 16, 1));
            var skladnik = dane.Skladnik();

            WynagrodzienieNadgodziny.WyliczWynagrodzenieNadgodzinyBezDoplaty(ref skladnik, dane.Element());

            // święto w środę 5 marca: NDO 1 h + NP 2 h; niedziela 9 marca i zwykły 6 marca pominięte
            Assert.Equal((30.0, H(3), new Percent(1m)), (skladnik.Podstawa1.Value, skladnik.Czas, skladnik.Procent));
        }

        [Fact]
        public void WyjsciePrywatne_CzasZWPzPodstawaGodzinowaLubFunkcyjna()
        {
            var dane = new Dane();
            // A zone named Wyjście prywatne with code ZWP and a random identifier.
            var zwp = dane.Strefa("Wyjście prywatne", "ZWP", false);
            dane.Funkcyjny(0.5m);
            dane.Pracuj(3, P(dane.Praca, 8, 7), P(zwp, 15, 1));
            dane.Pracuj(4, P(zwp, 8, 2), P(dane.Praca, 10, 6));
            // An automatic allowance element with no allowance history; the transport variant's
            // 50% must come from the function allowance set on the employee above.
            var element = new WypElementDodatekAutomatyczny(dane.Pracownik, Marzec);
            var skladnik = dane.Skladnik();
            var transport = dane.Skladnik();

            Wynagrodzenie.PotracenieWyjsciePrywatne(ref skladnik, element);
            Wynagrodzenie.PotracenieWyjsciePrywatneTransport(ref transport, element);

            // 1 h + 2 h ZWP; podstawa 30, a w transporcie funkcyjny 30 × 50% = 15
            Assert.Equal((30.0, H(3)), (skladnik.Podstawa1.Value, skladnik.Czas));
            Assert.Equal((15.0, H(3)), (transport.Podstawa1.Value, transport.Czas));
        }
    }
}
