using System;
using Soneta.Business;
using Soneta.Kadry;
using Soneta.Kalend;
using Soneta.Place;
using Soneta.Types;

namespace dorbenor.place.Norlador.Tests
{
    /// <summary>
    /// Sesja stand-inu hosta z jednym pracownikiem na marzec 2025: 21 dni pracy po 8 h (168 h),
    /// 1 marca sobota, 2 marca niedziela. Stawka miesięczna 5000 na pełny etat.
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

        public Dane()
        {
            Kalend = KalendModule.GetInstance(Sesja);
            Pracownik = new Pracownik(Sesja);
            Historia = new PracHistoria(Pracownik);
            Historia.Etat.Kalendarz = Kalendarz;
            Historia.Etat.OkresZatrudnienia = FromTo.Year(Marzec.From);
            Historia.Etat.Zaszeregowanie.Stawka = new Currency(5000m);
            Historia.Etat.Zaszeregowanie.RodzajStawki = RodzajStawkiZaszeregowania.Miesięczna;
            Pracownik.Historia.Dodaj(Date.Empty, Historia);
            Praca = Strefa("Praca", "PR", true);
        }

        public static Date Dzien(int dzien) => new Date(2025, 3, dzien);

        public DefinicjaStrefy Strefa(string nazwa, string kod, bool wchodzi, string guid = null)
        {
            var definicja = new DefinicjaStrefy(guid == null ? Guid.NewGuid() : new Guid(guid), nazwa, kod, wchodzi);
            Kalend.DefinicjeStref.Dodaj(definicja);
            return definicja;
        }

        public static Dzien.Strefa S(DefinicjaStrefy definicja, int od, int godzin) => new Dzien.Strefa(definicja, new Time(od, 0), new Time(godzin, 0));

        public static StrefaPracy P(DefinicjaStrefy definicja, int od, int godzin) => new StrefaPracy(definicja, new Time(od, 0), new Time(godzin, 0));

        public void Plan(int dzien, params Dzien.Strefa[] strefy) =>
            Pracownik.DniPlanu.Dodaj(Dzien(dzien), new DzienPlanu(Dzien(dzien), new KalkulatorKalendarza(Kalendarz)[Dzien(dzien)].Definicja, strefy));

        public void Pracuj(int dzien, params StrefaPracy[] strefy) => Pracownik.DniPracy.Dodaj(Dzien(dzien), new DzienPracy(strefy));

        public WypSkladnik Skladnik() => new WypSkladnik(Sesja, Marzec);

        public WypElement Element() => new WypElement(Pracownik, Marzec);
    }
}
