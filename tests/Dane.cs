/*
 * Builds one host session per test with a single employee, employed for all of 2025 at a monthly
 * rate of 5040 on the fixture's calendar, and with zone definitions registered in the calendar
 * module under their codes, several of them with fixed identifiers. The helper methods then write
 * plan days, work days, one-day absences and allowances into that same employee, so each call adds
 * to what earlier calls set up. Skladnik and Element hand a March component and element to the
 * algorithm under test.
 */
using System;
using System.Linq;
using Soneta.Business;
using Soneta.Kadry;
using Soneta.Kalend;
using Soneta.Place;
using Soneta.Types;

namespace dorbenor.place.Norlador.Tests
{
    /// <summary>
    /// Sesja stand-inu hosta z jednym pracownikiem na marzec 2025: 21 dni pracy po 8 h (168 h),
    /// soboty 1, 8, 15, 22, 29, niedziele 2, 9, 16, 23, 30. Stawka miesięczna 5040 na pełny etat,
    /// czyli 5040 / 168 = 30 na godzinę. Strefy, których dodatek szuka, są pod swoimi kodami: dane["NP"].
    /// </summary>
    public class Dane
    {
        public static readonly FromTo Marzec = new YearMonth(2025, 3);

        public readonly Session Sesja = new Session();
        public readonly Kalendarz Kalendarz = new Kalendarz();
        public readonly Pracownik Pracownik;
        public readonly PracHistoria Historia;
        public readonly KalendModule Kalend;
        public readonly DefinicjaStrefy Praca;

        /// <summary>
        /// topp picks the last zone registered: TOPP by default, or UOP when false, so a test can
        /// run with no TOPP definition at all.
        /// </summary>
        public Dane(bool topp = true)
        {
            Kalend = KalendModule.GetInstance(Sesja);
            Pracownik = new Pracownik(Sesja);
            Historia = new PracHistoria(Pracownik);
            Historia.Etat.Kalendarz = Kalendarz;
            // Employment runs from 1 January to 31 December 2025, the year of Marzec.From, so
            // February work days fall inside it too.
            Historia.Etat.OkresZatrudnienia = FromTo.Year(Marzec.From);
            Historia.Etat.Zaszeregowanie.Stawka = new Currency(5040m);
            Historia.Etat.Zaszeregowanie.RodzajStawki = RodzajStawkiZaszeregowania.Miesięczna;
            // The history entry is keyed by Date.Empty, which the stub orders before every other
            // date; allowance histories in Dodatek are keyed the same way.
            Pracownik.Historia.Dodaj(Date.Empty, Historia);
            Praca = Strefa("Praca", "PR", true);
            Strefa("NDO", "NDO", false, "ae4b717f-2946-445b-8dba-31735d6fce68");
            Strefa("NDOpr", "NP", true, "beb9edf2-2524-4e73-bbc5-8b36fbee0b03");
            Strefa("NDNOpr", "NP_", true, "00000000-0006-0001-0001-000000000000");
            Strefa("WODF", "WODF", false, "0ee8a3ca-46a3-4e9d-b6c2-fde35ce9b2cf");
            Strefa("N", "N", true, "7b927891-b723-4994-af8f-169ca027be91");
            Strefa("Zmianowe", "ZM", false, "81de4fad-384f-411f-a4ba-d495fe1d5f56");
            Strefa("Nocne zmianowe", "ZMN", false, "5e0c702b-e739-42eb-baf1-05b1848e61ab");
            Strefa("LB", "LB", true, "a6293fef-849a-4ed5-9f07-11a01bdc6bcc");
            if (topp)
                Strefa("TOPP", "TOPP", false, "9869d4fa-45f6-4ea1-9815-216f13b0621d");
            else
                Strefa("UOP", "UOP", false, "d5ad8389-a2aa-4085-842e-0e0a473baa4f");
        }

        /// <summary>
        /// Takes the first definition registered under the code, so a later definition reusing an
        /// existing code would never be returned here.
        /// </summary>
        public DefinicjaStrefy this[string kod] => Kalend.DefinicjeStref.WgKodu[kod].First();

        public static Date Dzien(int dzien) => new Date(2025, 3, dzien);

        public static Time H(int godzin) => new Time(godzin, 0);

        public DefinicjaStrefy Strefa(string nazwa, string kod, bool wchodzi, string guid = null)
        {
            // Without a guid the definition gets a new random identifier, so it can match none of
            // the fixed identifiers given above.
            var definicja = new DefinicjaStrefy(guid == null ? Guid.NewGuid() : new Guid(guid), nazwa, kod, wchodzi);
            Kalend.DefinicjeStref.Dodaj(definicja);
            return definicja;
        }

        /// <summary>
        /// S builds a plan zone and P a work zone, both in whole hours from od:00; for example,
        /// P(Praca, 8, 10) is 08:00-18:00.
        /// </summary>
        public static Dzien.Strefa S(DefinicjaStrefy definicja, int od, int godzin) => new Dzien.Strefa(definicja, new Time(od, 0), new Time(godzin, 0));

        public static StrefaPracy P(DefinicjaStrefy definicja, int od, int godzin) => new StrefaPracy(definicja, new Time(od, 0), new Time(godzin, 0));

        /// <summary>
        /// The day definition is read from the fixture's own Kalendarz for that date, while the
        /// given zones supply the hours.
        /// </summary>
        public void Plan(int dzien, params Dzien.Strefa[] strefy) =>
            Pracownik.DniPlanu.Dodaj(Dzien(dzien), new DzienPlanu(Dzien(dzien), new KalkulatorKalendarza(Kalendarz)[Dzien(dzien)].Definicja, strefy));

        /// <summary>
        /// Calling this with no zones, as Pracuj(5) does, adds a work day with an empty zone array.
        /// </summary>
        public void Pracuj(Date data, params StrefaPracy[] strefy) => Pracownik.DniPracy.Dodaj(data, new DzienPracy(strefy));

        public void Pracuj(int dzien, params StrefaPracy[] strefy) => Pracuj(Dzien(dzien), strefy);

        public Nieobecnosc Nieobecnosc(string nazwa, int dzien, Time czas)
        {
            // The absence starts and ends on the same day; tests pass Time.Empty for whole-day
            // absences and hours for hourly ones.
            var nieobecnosc = new Nieobecnosc(new DefinicjaNieobecnosci(nazwa), new FromTo(Dzien(dzien), Dzien(dzien)), czas);
            Pracownik.Nieobecnosci.Add(nieobecnosc);
            return nieobecnosc;
        }

        /// <summary>
        /// Dodatek funkcyjny (element 54865ffe-...) z procentem, na cały rok.
        /// </summary>
        public DodHistoria Funkcyjny(decimal procent, string algorytm = "funkcyjny") =>
            Dodatek(new DefinicjaElementu { Guid = new Guid("54865ffe-b5c2-4cc0-b794-e92fe5c5f310"), Algorytm = algorytm }, 0m, procent);

        public DodHistoria Dodatek(DefinicjaElementu element, decimal podstawa, decimal procent = 0m)
        {
            // Every allowance runs for all of 2025; the percent is a fraction, so 0.5m is 50%.
            var historia = new DodHistoria { Okres = FromTo.Year(Marzec.From), Element = element, Podstawa = new Currency(podstawa), Procent = new Percent(procent) };
            var dodatek = new Dodatek();
            dodatek.Historia.Dodaj(Date.Empty, historia);
            Pracownik.Dodatki.Add(dodatek);
            return historia;
        }

        /// <summary>
        /// Each call gives a fresh March component, so tests that run two algorithms take one each.
        /// </summary>
        public WypSkladnik Skladnik() => new WypSkladnik(Sesja, Marzec);

        /// <summary>
        /// With no argument the element is created with null as its allowance history.
        /// </summary>
        public WypElementDodatek Element(DodHistoria dodHistoria = null) => new WypElementDodatek(Pracownik, Marzec, dodHistoria);
    }
}
