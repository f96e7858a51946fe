/*
 * Builds one in-memory session with a single full-time employee for November 2025, runs the add-in
 * algorithms against it and prints what each one leaves in its component. Main first registers
 * zone definitions in the session's calendar module. It then marks 11 November as a holiday and
 * fills in the employee's history, plan days, work days, one absence and two allowances. Each
 * method in the assembly of Tools that carries AddInAttribute is invoked by reflection with a
 * fresh component and the same allowance element. The two private-exit deductions are then called
 * directly, each on its own new component with an automatic element.
 */
using System;
using System.Linq;
using System.Reflection;
using Soneta;
using Soneta.Business;
using Soneta.Kadry;
using Soneta.Kalend;
using Soneta.Place;
using Soneta.Types;

namespace dorbenor.place.Norlador.Example
{
    /// <summary>
    /// Start dodatku tak, jak robi to host: sesja stand-inu z jednym pracownikiem na listopad 2025
    /// i wywołanie każdego algorytmu ze świeżym składnikiem.
    /// </summary>
    public class Program
    {
        /// <summary>
        /// Assigned at the start of Main; Strefa writes to it, so calling Strefa before that
        /// assignment fails on null.
        /// </summary>
        static KalendModule kalend;

        static DefinicjaStrefy Strefa(string guid, string nazwa, string kod, bool wchodzi)
        {
            // The last argument is Wchodzi: only zones with it set count toward a day's time in
            // DzienPlanu and DzienPracy. Registering the definition lets later code look it up;
            // the Guid lookup throws KeyNotFoundException for an unregistered definition.
            var definicja = new DefinicjaStrefy(new Guid(guid), nazwa, kod, wchodzi);
            kalend.DefinicjeStref.Dodaj(definicja);
            return definicja;
        }

        /// <summary>
        /// 1 November 2025 is a Saturday, so Dzien(8), Dzien(15) and Dzien(22) are Saturdays and
        /// Dzien(16) is a Sunday; d must stay within 1 to 30.
        /// </summary>
        static Date Dzien(int dzien) => new Date(2025, 11, dzien);

        /// <summary>
        /// Whole hours only, so G(20) with a length of G(8) describes a zone that runs past
        /// midnight.
        /// </summary>
        static Time G(int godziny) => new Time(godziny, 0);

        public static void Main()
        {
            var sesja = new Session();
            kalend = KalendModule.GetInstance(sesja);
            // Praca and NDOpr count as working time, while Duty and the private exit do not; so
            // day 3's plan time is 8 hours, not 16.
            var praca = Strefa("11111111-0000-0000-0000-000000000001", "Praca", "PR", true);
            var duty = Strefa("11111111-0000-0000-0000-000000000002", "Duty", "DY", false);
            var zwp = Strefa("11111111-0000-0000-0000-000000000003", "Wyjście prywatne", "ZWP", false);
            Strefa("ae4b717f-2946-445b-8dba-31735d6fce68", "NDO", "NDO", false);
            var np = Strefa("beb9edf2-2524-4e73-bbc5-8b36fbee0b03", "NDOpr", "NP", true);
            Strefa("00000000-0006-0001-0001-000000000000", "NDNOpr", "NP_", true);
            Strefa("0ee8a3ca-46a3-4e9d-b6c2-fde35ce9b2cf", "WODF", "WODF", false);
            Strefa("9869d4fa-45f6-4ea1-9815-216f13b0621d", "TOPP", "TOPP", false);
            Strefa("7b927891-b723-4994-af8f-169ca027be91", "N", "N", true);
            Strefa("81de4fad-384f-411f-a4ba-d495fe1d5f56", "Zmianowe", "ZM", false);
            Strefa("5e0c702b-e739-42eb-baf1-05b1848e61ab", "Nocne zmianowe", "ZMN", false);
            Strefa("a6293fef-849a-4ed5-9f07-11a01bdc6bcc", "LB", "LB", true);
            // The date is added to both calendars, because KalkulatorKalendarza checks only the
            // Święta list of the calendar it is given.
            kalend.Kalendarze.Standard.Święta.Add(Dzien(11));

            var kalendarz = new Kalendarz();
            kalendarz.Święta.Add(Dzien(11));
            // Features are matched by exact name, and a name that was never set reads as false.
            kalendarz.Features.Set("NadgodzinyBezDoplaty", true);
            // Do is earlier than Od, so the Do getter returns 30:00; the night span is 22:00 to
            // 30:00, which is 8 hours and equals Limit.
            kalendarz.Nocne.Od = G(22);
            kalendarz.Nocne.Do = G(6);
            kalendarz.Nocne.Limit = G(8);
            kalendarz.Nocne.Rozliczaj = true;

            var pracownik = new Pracownik(sesja);
            var historia = new PracHistoria(pracownik);
            historia.Etat.Kalendarz = kalendarz;
            historia.Etat.Wymiar = new Fraction(1, 1);
            historia.Etat.OkresZatrudnienia = FromTo.Year(Dzien(1));
            historia.Etat.Zaszeregowanie.Stawka = new Currency(6000m);
            historia.Etat.Zaszeregowanie.RodzajStawki = RodzajStawkiZaszeregowania.Miesięczna;
            // Stored under Date.Empty. Historia returns its first entry for any date before the
            // first key, so this one record applies on every date.
            pracownik.Historia.Dodaj(Date.Empty, historia);
            pracownik.Features.Set("Dodatek Sob Nd", true);

            // Plan: dyżury 3, 4 (dni pracy) i 8 (sobota), święto 11, sobota 15, niedziela 16.
            var kalkKal = new KalkulatorKalendarza(kalendarz);
            // Each plan day takes the day definition the calendar gives that date. Day 8 is
            // therefore a free Saturday with zero plan time, because its only zone is Duty.
            void Plan(int d, params Dzien.Strefa[] strefy) => pracownik.DniPlanu.Dodaj(Dzien(d), new DzienPlanu(Dzien(d), kalkKal[Dzien(d)].Definicja, strefy));
            // Praca runs 08:00 to 16:00 and Duty runs 16:00 to 24:00, so the plan time is 8 hours.
            Plan(3, new Dzien.Strefa(praca, G(8), G(8)), new Dzien.Strefa(duty, G(16), G(8)));
            Plan(4, new Dzien.Strefa(praca, G(8), G(8)), new Dzien.Strefa(duty, G(16), G(8)));
            Plan(8, new Dzien.Strefa(duty, G(8), G(12)));
            // The holiday is planned for 6 hours of work.
            Plan(11, new Dzien.Strefa(praca, G(8), G(6)));
            Plan(15, new Dzien.Strefa(praca, G(8), G(4)));
            // On the Sunday, work is planned for 6 hours starting at 04:00.
            Plan(16, new Dzien.Strefa(praca, G(4), G(6)));

            // Praca: 5 nadgodziny, 6 w nocy, 7 z wyjściem prywatnym, 11 w święto z NDOpr, 22 w wolną sobotę.
            void Pracuj(int d, params StrefaPracy[] strefy) => pracownik.DniPracy.Dodaj(Dzien(d), new DzienPracy(strefy));
            // There is no plan day for the 5th, so the plan falls back to the calendar's 8-hour
            // working day; the 10 hours worked are 2 hours above it.
            Pracuj(5, new StrefaPracy(praca, G(8), G(10)));
            // 20:00 plus 8 hours ends at 28:00, which overlaps the 22:00 to 30:00 night span for 6
            // hours.
            Pracuj(6, new StrefaPracy(praca, G(20), G(8)));
            // The private exit does not count as work, so DzienPracy.Czas is 7 hours, one under
            // the calendar's 8.
            Pracuj(7, new StrefaPracy(praca, G(8), G(7)), new StrefaPracy(zwp, G(15), G(1)));
            // Both zones count as work, so 8 hours are worked against 6 planned on the holiday.
            Pracuj(11, new StrefaPracy(praca, G(8), G(6)), new StrefaPracy(np, G(14), G(2)));
            // There is no plan day for the 22nd, so it is a free Saturday with zero plan time, and
            // all 6 hours lie beyond the plan.
            Pracuj(22, new StrefaPracy(praca, G(8), G(6)));

            // Time.Empty makes this a whole-day absence (Całodzienna returns true) on Thursday the
            // 20th.
            pracownik.Nieobecnosci.Add(new Nieobecnosc(new DefinicjaNieobecnosci("Zwolnienie od pracy - siła wyższa (dni)"),
                new FromTo(Dzien(20), Dzien(20)), Time.Empty));

            FromTo listopad = new YearMonth(2025, 11);
            // Only funkcyjny is handed to the algorithms through WypElementDodatek. bonjezyk is
            // only attached to the employee's allowances, where code scanning Pracownik.Dodatki
            // can find it.
            var funkcyjny = new DodHistoria
            {
                Okres = listopad,
                Procent = new Percent(0.2m),
                Element = new DefinicjaElementu { Kod = "Funkcyjny", Guid = new Guid("54865ffe-b5c2-4cc0-b794-e92fe5c5f310"), Algorytm = "{801232EA-7765-4654-84F7-880CEAD084E2}" }
            };
            var bonjezyk = new DodHistoria { Okres = listopad, Podstawa = new Currency(320m), Element = new DefinicjaElementu { Kod = "Bonjezyk" } };
            foreach (var dod in new[] { funkcyjny, bonjezyk })
            {
                var dodatek = new Dodatek();
                // Each allowance gets its own Dodatek with its entry at Date.Empty, so the entry
                // applies on every date.
                dodatek.Historia.Dodaj(Date.Empty, dod);
                pracownik.Dodatki.Add(dodatek);
            }

            // One element is shared by every invoked method; only the component is recreated per
            // call.
            var element = new WypElementDodatek(pracownik, listopad, funkcyjny);
            var metody = typeof(Tools).Assembly.GetTypes().SelectMany(t => t.GetMethods())
                .Where(m => m.GetCustomAttribute<AddInAttribute>() != null);
            foreach (MethodInfo metoda in metody)
            {
                // The new array and component for each method keep one algorithm's result out of
                // the next. argumenty[0] is read after Invoke, because reflection copies a ref
                // parameter's final value back into the array.
                object[] argumenty = { new WypSkladnik(sesja, listopad), element };
                metoda.Invoke(null, argumenty);
                Wypisz(metoda.Name, (WypSkladnik)argumenty[0]);
            }

            // This automatic element carries no DodHistoria, unlike the one passed to the
            // reflected methods.
            var automatyczny = new WypElementDodatekAutomatyczny(pracownik, listopad);
            var skladnik = new WypSkladnik(sesja, listopad);
            Wynagrodzenie.PotracenieWyjsciePrywatne(ref skladnik, automatyczny);
            Wypisz(nameof(Wynagrodzenie.PotracenieWyjsciePrywatne), skladnik);
            // Replaced so that the transport deduction starts from an empty component, not from
            // the previous result.
            skladnik = new WypSkladnik(sesja, listopad);
            Wynagrodzenie.PotracenieWyjsciePrywatneTransport(ref skladnik, automatyczny);
            Wypisz(nameof(Wynagrodzenie.PotracenieWyjsciePrywatneTransport), skladnik);
        }

        static void Wypisz(string nazwa, WypSkladnik skladnik)
        {
            // Only Podstawa1, Czas, Procent and Ilosc are printed; any other change to the
            // component does not show in the output.
            Console.WriteLine($"{nazwa}: Podstawa1 {skladnik.Podstawa1}, Czas {skladnik.Czas}, Procent {skladnik.Procent}, Ilosc {skladnik.Ilosc}");
        }
    }
}
