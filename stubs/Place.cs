// Stand-in of the payroll host's API, written from the add-in's calls only; not the host itself.
using System;
using System.Collections.Generic;
using Soneta.Business;
using Soneta.Kadry;
using Soneta.Kalend;
using Soneta.Types;

namespace Soneta.Place
{
    public class WypElement
    {
        public WypElement(Pracownik pracownik, FromTo okres)
        {
            Pracownik = pracownik;
            Okres = okres;
            OkresListy = okres;
            Wyplata = new Wyplata { Data = okres.To };
        }

        public Pracownik Pracownik { get; }
        public FromTo Okres { get; }
        public FromTo OkresListy { get; set; }
        public Session Session => Pracownik.Session;
        public Features Features { get; } = new Features();
        public Wyplata Wyplata { get; }
    }

    public class Wyplata
    {
        public Date Data { get; set; }
    }

    public class WypElementDodatek : WypElement
    {
        public WypElementDodatek(Pracownik pracownik, FromTo okres, DodHistoria dodHistoria) : base(pracownik, okres)
        {
            DodHistoria = dodHistoria;
        }

        public DodHistoria DodHistoria { get; }
    }

    public class WypElementDodatekAutomatyczny : WypElement
    {
        public WypElementDodatekAutomatyczny(Pracownik pracownik, FromTo okres) : base(pracownik, okres)
        {
        }
    }

    public class WypSkladnik
    {
        public WypSkladnik(Session session, FromTo okres)
        {
            Session = session;
            Okres = okres;
        }

        public Session Session { get; }
        public FromTo Okres { get; }
        public DoubleCy Podstawa1 { get; set; }
        public Time Czas { get; set; }
        public Percent Procent { get; set; }
        public int Ilosc { get; set; }
    }

    public class DefinicjaElementu
    {
        public string Kod { get; set; }
        public Guid Guid { get; set; }
        public string Algorytm { get; set; }
    }

    public class PlaceModule
    {
        public static PlaceModule GetInstance(Pracownik pracownik) => pracownik.Session.Place ??= new PlaceModule();

        public KonfiguracjaPlac Config { get; } = new KonfiguracjaPlac();

        public class KonfiguracjaPlac
        {
            public UstawieniaWynagrodzeń Wynagrodzenia { get; } = new UstawieniaWynagrodzeń();
        }

        public class UstawieniaWynagrodzeń
        {
            public Historia<Currency> MinimalnyDochódDeklarowany { get; } = new Historia<Currency>();
            public Historia<Currency> MinimalnyDochódRozpDział { get; } = new Historia<Currency>();
            public Historia<Currency> NajniższeWynagrodzenie { get; } = new Historia<Currency>();
        }
    }

    public static class AlgorytmyPłacowe
    {
        /// <summary>
        /// Najniższe wynagrodzenie (ustawienie) na godzinę normy miesiąca: kodeksowej, gdy normatywna, inaczej planu.
        /// </summary>
        public static DoubleCy NajniższeWynagrodzenie1h(Pracownik pracownik, Date data, bool normatywna)
        {
            FromTo miesiąc = new YearMonth(data);
            CzasDni norma = normatywna ? KalkulatorKodeksowy.Norma(miesiąc) : pracownik.Czasy.Norma(miesiąc);
            return PlaceModule.GetInstance(pracownik).Config.Wynagrodzenia.NajniższeWynagrodzenie[data] / norma.Czas;
        }
    }
}

namespace Soneta.KalendPlace
{
    public class KalkulatorPracownika
    {
        public KalkulatorPracownika(Pracownik pracownik)
        {
            KalkPracy = new KalkulatorPracy(pracownik);
        }

        public KalkulatorPracy KalkPracy { get; }
    }
}

namespace Soneta.KadryPlace
{
    /// <summary>
    /// Zestawienie pracy za kilka dni: okres i jego strefy.
    /// </summary>
    public class ZestawieniePracy
    {
        public ZestawieniePracy(FromTo okres, params Dzien.Strefa[] strefy)
        {
            Okres = okres;
            Strefy = new List<Dzien.Strefa>(strefy);
        }

        public FromTo Okres { get; }
        public List<Dzien.Strefa> Strefy { get; }
    }
}
