/*
 * Exercises the public helpers that the add-in's algorithms and the host call. Each test runs on a
 * fresh March 2025 fixture, changing its calendar, employment or allowances to set up the case.
 * Expected values are worked from the fixture's 168 h and 5040, and where two helpers should agree
 * or differ, the test asserts both side by side.
 */
using System;
using dorbenor.place.Norlador.NadgodzinyOkres;
using Soneta.Kadry;
using Soneta.Kalend;
using Soneta.Place;
using Soneta.Types;
using Xunit;
using static dorbenor.place.Norlador.Tests.Dane;

namespace dorbenor.place.Norlador.Tests
{
    /// <summary>
    /// Publiczne pomocnicze, z których korzystają algorytmy dodatku i hosta.
    /// </summary>
    public class ToolsTests
    {
        [Fact]
        public void Podstawa_StopienPierwszyIDrugiNormaDobowaRazyWymiar_InnyNormaKodeksowa()
        {
            var dane = new Dane();
            // The 6 h daily norm and half-time are set before the first check, yet the expected 60
            // still divides by the 168 h plan, so the norm only counts once a disability degree is
            // set.
            dane.Kalendarz.NormaDobowa = H(6);
            dane.Historia.Etat.Wymiar = new Fraction(1, 2);
            var element = dane.Element();

            // 5040 / (168 h × 1/2) = 60
            Assert.Equal(60.0, Tools.Podstawa(element).Value, 6);
            foreach (var stopien in new[] { StNiepełnosprawności.Pierwszy, StNiepełnosprawności.Drugi })
            {
                // The degree stays set between loop passes, and both degrees must give the same 80
                // with or without an explicit period.
                dane.Historia.StopienNiepelnosp.Stopien = stopien;
                // 21 dni × 6 h × 1/2 = 63 h: 5040 / 63 = 80
                Assert.Equal(80.0, Tools.Podstawa(element).Value, 6);
                Assert.Equal(80.0, Tools.Podstawa(element, Marzec).Value, 6);
            }
        }

        [Fact]
        public void StawkaZaszeregowania1h_ZerowaMiesiecznaMinimalnyDochod_ProcentowaNajnizszeWynagrodzenie()
        {
            var dane = new Dane();
            var wynagrodzenia = PlaceModule.GetInstance(dane.Pracownik).Config.Wynagrodzenia;
            // The minimum amounts are keyed by Date.Empty, the stub's earliest date, like the
            // fixture's own histories.
            wynagrodzenia.NajniższeWynagrodzenie.Dodaj(Date.Empty, new Currency(4704m));
            wynagrodzenia.MinimalnyDochódRozpDział.Dodaj(Date.Empty, new Currency(3360m));
            wynagrodzenia.MinimalnyDochódDeklarowany.Dodaj(Date.Empty, new Currency(2520m));
            var zasz = dane.Historia.Etat.Zaszeregowanie;
            // Each expectation is checked on both the one-date helper and the standard variant,
            // which takes a period and a date, so the two must agree.
            void Stawka(double oczekiwana)
            {
                Assert.Equal(oczekiwana, Tools.StawkaZaszeregowania1h(dane.Pracownik, Dzien(31)).Value, 6);
                Assert.Equal(oczekiwana, Tools.StawkaZaszeregowania1hStandard(dane.Pracownik, Marzec, Dzien(31)).Value, 6);
            }

            // A monthly 5040 over the 168 h of March gives 30.
            Stawka(30.0);
            zasz.Stawka = new Currency(0m);
            // 3360 / 168 h, a wg dochodu deklarowanego 2520 / 168 h
            Stawka(20.0);
            dane.Historia.Wlasciciel.RodzajObnizeniaPodstawyZUS = RodzajeObnizeniaPodstawZUS.WgDochoduDeklarowanego;
            Stawka(15.0);
            // With RodzajStawki reset from Miesięczna to its default, the 25 is expected as it
            // stands and is not divided by 168 h.
            zasz.RodzajStawki = default;
            zasz.Stawka = new Currency(25m);
            Stawka(25.0);
            // After switching to the percentage type the expected 28 comes from the lowest wage
            // alone, and the 25 does not enter it.
            zasz.TypStawki = TypStawkiZaszeregowania.Procentowy;
            // najniższe wynagrodzenie 4704 / 168 h
            Stawka(28.0);
        }

        [Fact]
        public void Dodatki_KwotoweNaGodzineNormy_FunkcyjnyZeroBezAlgorytmuLubProcentu()
        {
            var dane = new Dane();
            // A new Guid and the code Premia: DodatekKwotowyDoPodstawy is given the Guid string
            // and GetDodatkiWartosc the code.
            var premia = new DefinicjaElementu { Guid = Guid.NewGuid(), Kod = "Premia" };
            dane.Dodatek(premia, 168m);
            dane.Dodatek(premia, 336m);
            var funkcyjny = dane.Funkcyjny(0m);

            // (168 + 336) / 168 h = 3; GetDodatkiWartosc bierze ostatni pasujący: 336 / 168 h = 2
            Assert.Equal(3.0, WynagrodzenieFunkcja.DodatekKwotowyDoPodstawy(dane.Pracownik, Marzec, premia.Guid.ToString()).Value, 6);
            Assert.Equal(2.0, Tools.GetDodatkiWartosc(dane.Pracownik, "Premia", Marzec).Value, 6);
            // Funkcyjny was created with 0%, so the function allowance adds nothing.
            Assert.Equal(0.0, WynagrodzenieFunkcja.DodatekFunkcyjnyKwotaDopodstawy(dane.Pracownik, Marzec).Value);
            funkcyjny.Procent = new Percent(0.5m);
            // 50% of the hourly rate of 30 gives 15.
            Assert.Equal(15.0, WynagrodzenieFunkcja.DodatekFunkcyjnyKwotaDopodstawy(dane.Pracownik, Marzec).Value, 6);
            // With no algorithm name on the element the result is 0 again, even though the percent
            // is still 50%.
            funkcyjny.Element.Algorytm = null;
            Assert.Equal(0.0, WynagrodzenieFunkcja.DodatekFunkcyjnyKwotaDopodstawy(dane.Pracownik, Marzec).Value);
        }

        [Fact]
        public void CzasStref_NPiNdo_WgTypuDnia()
        {
            var dane = new Dane();
            // 3 March is a Monday: NP 2 h plus NP_ 1 h make the expected 3 h, and the 2 h of NDO
            // are not part of them.
            dane.Pracuj(3, P(dane["NP"], 16, 2), P(dane["NP_"], 18, 1), P(dane["NDO"], 19, 2));
            dane.Pracuj(4, P(dane["NDO"], 16, 2));
            dane.Pracuj(8, P(dane["NDO"], 8, 2), P(dane["NP"], 10, 1));
            var kalk = dane.Pracownik.Czasy.KalkPracy;
            Dzien poniedzialek = kalk[Dzien(3)], wtorek = kalk[Dzien(4)], sobota = kalk[Dzien(8)];

            Assert.Equal(H(3), Tools.GetNPTime(poniedzialek, dane.Sesja));
            // On Saturday 8 March GetNPTime gives nothing, while the daily-settlement variant
            // counts the 1 h NP zone.
            Assert.Equal(Time.Zero, Tools.GetNPTime(sobota, dane.Sesja));
            Assert.Equal(H(1), Tools.GetNPTimeRozliczeniaDobowe(sobota, dane.Sesja));
            // NDO tylko obok nadgodzin z planu; Tools liczy dni pracy i święta, ToolsNdo dni pracy i wolne
            Assert.Equal(H(2), Tools.GetNdoTime(poniedzialek, dane.Sesja));
            Assert.Equal(Time.Zero, Tools.GetNdoTime(wtorek, dane.Sesja));
            Assert.Equal(Time.Zero, Tools.GetNdoTime(sobota, dane.Sesja));
            Assert.Equal(H(2), ToolsNdo.GetNdoTime(sobota, dane.Sesja));
            Assert.Equal(Time.Zero, ToolsNdo.GetNdoTime(wtorek, dane.Sesja));
        }

        [Fact]
        public void GetNdoAllDayTime_BezTOPPLiczyUOP()
        {
            var dane = new Dane(topp: false);
            // The 8 h of Praca are not part of the result: NDO 1 h + WODF 1 h + UOP 2 h = 4 h,
            // with UOP counted in a fixture that has no TOPP zone.
            var dzien = new DzienPracy(P(dane.Praca, 8, 8), P(dane["NDO"], 16, 1), P(dane["WODF"], 17, 1), P(dane["UOP"], 18, 2));

            Assert.Equal(H(4), Tools.GetNdoAllDayTime(dzien, dane.Sesja));
        }

        [Fact]
        public void NocneNadgodziny_OdPoczatkuWpisuPracy_PustyOkresOdrzucony()
        {
            var dane = new Dane();
            dane.Kalendarz.Nocne.Od = H(22);
            dane.Kalendarz.Nocne.Do = H(6);
            dane.Kalendarz.Nocne.Limit = H(8);
            // The NP zone says 02:00 for 3 h but its Praca entry starts at 23:00; the expected 3 h
            // show that the hours are laid from the start of the entry.
            var wNocy = P(dane["NP"], 2, 3);
            wNocy.Praca = new Praca(H(23), H(6));
            var wDzien = P(dane["NP"], 22, 2);
            wDzien.Praca = new Praca(H(14), H(10));
            dane.Pracuj(3, wNocy);
            // The second zone, Praca 22:00-24:00 on 4 March, lies in the night window but is not
            // NP, so it adds nothing to the 3 h.
            dane.Pracuj(4, wDzien, P(dane.Praca, 22, 2));

            // NP liczone od początku wpisu: 23:00-02:00 = 3 h w nocy, 14:00-16:00 poza nocą
            Assert.Equal(H(3), NocneWylicz.NocneNadgodziny(Marzec, dane.Pracownik));
            // An empty period is refused with ArgumentException rather than giving zero time.
            Assert.Throws<ArgumentException>(() => NocneWylicz.Nocne(FromTo.Empty, dane.Pracownik));
        }

        [Fact]
        public void NadgodzinyDobaOkres_RozliczenieOkresoweWylaczoneIWlaczone()
        {
            var dane = new Dane();
            dane.Pracuj(3, P(dane.Praca, 8, 10));
            dane.Pracuj(8, P(dane.Praca, 8, 4));
            dane.Pracuj(12, P(dane.Praca, 8, 11));

            // 50%: 2 h + 3 h; 100%: sobota 4 h, cała dobowa, więc okresowych 0; razem 9 h
            var z = NadgodzinyWylicz.NadgodzinyDobaOkres(Marzec, dane.Pracownik);
            Assert.Equal((H(5), H(4), H(4), Time.Zero, H(9)), (z.N50, z.N100, z.N100Doba, z.N100Okres, z.Razem));
            // ToString lists the 50% hours, the 100% hours with their daily and period parts, and
            // SW, each as h:mm.
            Assert.Equal("50%: 5:00, 100%: 4:00 (dobowe: 4:00, okresowe: 0:00), SW: 0:00", z.ToString());

            // okres od 10 marca: dobowe z 10-31 marca i okresowe z całego miesiąca rozliczenia
            dane.Kalendarz.Nadgodziny.DoboweMiesiecznie = true;
            // Only 12 March, with its 3 h, lies in 10-31 March; 8 March falls before the period,
            // so no 100% hours remain.
            z = NadgodzinyWylicz.NadgodzinyDobaOkres(new FromTo(Dzien(10), Dzien(31)), dane.Pracownik);
            Assert.Equal((H(3), Time.Zero, H(3)), (z.N50, z.N100, z.Razem));
        }
    }
}
