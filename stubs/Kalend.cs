// Stand-in of the payroll host's API, written from the add-in's calls only; not the host itself.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Soneta.Business;
using Soneta.Kadry;
using Soneta.KadryPlace;
using Soneta.Types;

namespace Soneta.Kalend
{
    public class KalendModule
    {
        KalendModule()
        {
            DefinicjeStref.Dodaj(new DefinicjaStrefy(DefinicjaStrefy.Nocne, "Nocne", "NOC", false));
        }

        public static KalendModule GetInstance(ISessionable sessionable) =>
            sessionable.Session.Kalend ??= new KalendModule();

        public DefinicjeStrefKolekcja DefinicjeStref { get; } = new DefinicjeStrefKolekcja();
        public ListaKalendarzy Kalendarze { get; } = new ListaKalendarzy();
        public KonfiguracjaKalend Config { get; } = new KonfiguracjaKalend();

        public class ListaKalendarzy
        {
            public Kalendarz Standard { get; } = new Kalendarz();
        }

        public class KonfiguracjaKalend
        {
            public KonfiguracjaNocnych Nocne { get; } = new KonfiguracjaNocnych();
        }

        public class KonfiguracjaNocnych
        {
            public bool Log { get; set; }
        }
    }

    public class DefinicjeStrefKolekcja
    {
        readonly List<DefinicjaStrefy> definicje = new List<DefinicjaStrefy>();

        public void Dodaj(DefinicjaStrefy definicja) => definicje.Add(definicja);

        public DefinicjaStrefy this[Guid guid] =>
            definicje.FirstOrDefault(d => d.Guid == guid) ?? throw new KeyNotFoundException("Brak definicji strefy " + guid);

        public DefinicjaStrefy this[string nazwa] => definicje.FirstOrDefault(d => d.Nazwa == nazwa);

        public ILookup<string, DefinicjaStrefy> WgKodu => definicje.ToLookup(d => d.Kod);
    }

    public class DefinicjaStrefy
    {
        /// <summary>
        /// Własna strefa nocna hosta, którą ma każda sesja.
        /// </summary>
        public static readonly Guid Nocne = new Guid("00000000-0000-0000-0000-00000000000a");

        public DefinicjaStrefy(Guid guid, string nazwa, string kod, bool wchodzi)
        {
            Guid = guid;
            Nazwa = nazwa;
            Kod = kod;
            Wchodzi = wchodzi;
        }

        public Guid Guid { get; }
        public string Nazwa { get; }
        public string Kod { get; }
        public bool Wchodzi { get; }
    }

    public enum TypDnia
    {
        Pracy,
        Wolny,
        Świąteczny,
        Roboczy = Pracy
    }

    public class DefinicjaDnia
    {
        internal DefinicjaDnia(TypDnia typ, string kod)
        {
            Typ = typ;
            Kod = kod;
        }

        public TypDnia Typ { get; }
        public string Kod { get; }
    }

    public class KalendarzBase
    {
        public UstawieniaNadgodzin Nadgodziny { get; } = new UstawieniaNadgodzin();
    }

    public class UstawieniaNadgodzin
    {
        public bool DoboweMiesiecznie { get; set; }
        public Date OdDnia { get; set; }
        public bool Rocznie { get; set; }
        public int Okres { get; set; } = 1;
    }

    /// <summary>
    /// Poniedziałek-piątek dni pracy po NormaDobowa, sobota wolna, niedziela świąteczna bez "Ś" w kodzie,
    /// a Święta z kodem "Ś".
    /// </summary>
    public class Kalendarz : KalendarzBase
    {
        public Time NormaDobowa { get; set; } = new Time(8, 0);
        public Features Features { get; } = new Features();
        public UstawieniaNocnych Nocne { get; } = new UstawieniaNocnych();
        public List<Date> Święta { get; } = new List<Date>();
    }

    public class UstawieniaNocnych
    {
        Time koniec;

        public Time Od { get; set; }

        /// <summary>
        /// Koniec przed początkiem czyta się jako następną dobę: 22:00-06:00 to 22:00-30:00.
        /// </summary>
        public Time Do
        {
            get => koniec < Od ? koniec + Time.Midnight : koniec;
            set => koniec = value;
        }

        public Time Limit { get; set; }
        public bool Rozliczaj { get; set; }
    }

    public class Dzien : IEnumerable<Dzien.Strefa>
    {
        readonly List<Strefa> strefy;

        public Dzien(Date data, DefinicjaDnia definicja, Time czas, IEnumerable<Strefa> strefy = null)
        {
            Data = data;
            Definicja = definicja;
            Czas = czas;
            this.strefy = strefy?.ToList() ?? new List<Strefa>();
        }

        public Date Data { get; }
        public DefinicjaDnia Definicja { get; }
        public Time Czas { get; }
        public object Tag { get; set; }

        /// <summary>
        /// Czas stref tej definicji, Time.Empty gdy dzień ich nie ma.
        /// </summary>
        public Time this[DefinicjaStrefy definicja] =>
            strefy.Any(s => s.Definicja == definicja) ? CzasStref(strefy.Where(s => s.Definicja == definicja)) : Time.Empty;

        internal static Time CzasStref(IEnumerable<Strefa> strefy) => strefy.Aggregate(Time.Zero, (suma, s) => suma + s.Czas);

        internal static Time CzasPracy(IEnumerable<Strefa> strefy) => CzasStref(strefy.Where(s => s.Definicja.Wchodzi));

        public IEnumerator<Strefa> GetEnumerator() => strefy.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public class Strefa
        {
            public Strefa(DefinicjaStrefy definicja, Time od, Time czas)
            {
                Definicja = definicja;
                OdGodziny = od;
                Czas = czas;
            }

            public DefinicjaStrefy Definicja { get; }
            public Time OdGodziny { get; }
            public Time Czas { get; }

            public static explicit operator FromTime(Strefa s) => new FromTime(s.OdGodziny, s.Czas);
        }
    }

    public class DzienPlanu : Dzien
    {
        public DzienPlanu(Date data, DefinicjaDnia definicja, params Strefa[] strefy)
            : base(data, definicja, CzasPracy(strefy), strefy)
        {
        }

        public IEnumerable<Strefa> Strefy => this;

        /// <summary>
        /// Zaplanowana praca: od początku pierwszej do końca ostatniej strefy pracy.
        /// </summary>
        public Praca Praca
        {
            get
            {
                var praca = Strefy.Where(s => s.Definicja.Wchodzi).Select(s => (FromTime)s).ToList();
                if (praca.Count == 0)
                    return new Praca(Time.Zero, Time.Zero);
                Time od = praca.OrderBy(p => p.From.TotalHours).First().From;
                return new Praca(od, praca.OrderBy(p => p.To.TotalHours).Last().To - od);
            }
        }
    }

    public class Praca
    {
        public Praca(Time od, Time czas)
        {
            OdGodziny = od;
            Czas = czas;
        }

        public Time OdGodziny { get; }
        public Time Czas { get; }

        public FromTime OkresPracy() => new FromTime(OdGodziny, Czas);
    }

    public class StrefaPracy : Dzien.Strefa
    {
        public StrefaPracy(DefinicjaStrefy definicja, Time od, Time czas) : base(definicja, od, czas)
        {
            Praca = new Praca(od, czas);
        }

        public Features Features { get; } = new Features();

        /// <summary>
        /// Wpis pracy, do którego należy strefa.
        /// </summary>
        public Praca Praca { get; set; }
    }

    public class DzienPracy
    {
        public DzienPracy(params StrefaPracy[] strefy)
        {
            Strefy = strefy.ToList();
        }

        public List<StrefaPracy> Strefy { get; }

        public Time Czas => Dzien.CzasPracy(Strefy);
    }

    public class DefinicjaNieobecnosci
    {
        public DefinicjaNieobecnosci(string nazwa)
        {
            Nazwa = nazwa;
        }

        public string Nazwa { get; }
    }

    public class OkresNieobecności
    {
        public OkresNieobecności(DefinicjaNieobecnosci definicja, FromTo okres)
        {
            Definicja = definicja;
            Okres = okres;
        }

        public DefinicjaNieobecnosci Definicja { get; }
        public FromTo Okres { get; }
    }

    /// <summary>
    /// Nieobecność całodzienna ma Czas równy Time.Empty; częściowa ma własny czas.
    /// </summary>
    public class Nieobecnosc : OkresNieobecności
    {
        public Nieobecnosc(DefinicjaNieobecnosci definicja, FromTo okres, Time czas) : base(definicja, okres)
        {
            Czas = czas;
        }

        public Time Czas { get; }
        public Time Norma { get; set; } = Time.Empty;

        public bool Całodzienna() => Czas == Time.Empty;
    }

    public class CzasDni
    {
        public CzasDni(Time czas, int dni)
        {
            Czas = czas;
            Dni = dni;
        }

        public Time Czas { get; }
        public int Dni { get; }

        internal static CzasDni Suma(IEnumerable<Time> dni) =>
            new CzasDni(dni.Aggregate(Time.Zero, (suma, czas) => suma + czas), dni.Count(czas => czas > Time.Zero));
    }

    public static class KalkulatorKodeksowy
    {
        public static CzasDni Norma(FromTo okres) => NormaWym(new Fraction(1, 1), new Time(8, 0), okres);

        /// <summary>
        /// normaDobowa razy wymiar za każdy dzień od poniedziałku do piątku.
        /// </summary>
        public static CzasDni NormaWym(Fraction wymiar, Time normaDobowa, FromTo okres) =>
            CzasDni.Suma(okres.Where(d => d.DayOfWeek != DayOfWeek.Saturday && d.DayOfWeek != DayOfWeek.Sunday)
                .Select(d => normaDobowa.Razy(wymiar)));
    }

    public class KalkulatorKalendarza
    {
        static readonly DefinicjaDnia pracy = new DefinicjaDnia(TypDnia.Pracy, "P");
        static readonly DefinicjaDnia wolny = new DefinicjaDnia(TypDnia.Wolny, "W");
        static readonly DefinicjaDnia niedziela = new DefinicjaDnia(TypDnia.Świąteczny, "N");
        static readonly DefinicjaDnia święto = new DefinicjaDnia(TypDnia.Świąteczny, "Ś");
        readonly Kalendarz kalendarz;

        public KalkulatorKalendarza(Kalendarz kalendarz)
        {
            this.kalendarz = kalendarz;
        }

        // Stand-in trzyma wszystkie dni w pamięci, nie ma czego wczytywać.
        public void LoadOkres(FromTo okres)
        {
        }

        public Dzien this[Date data]
        {
            get
            {
                if (kalendarz.Święta.Contains(data))
                    return new Dzien(data, święto, Time.Zero);
                if (data.DayOfWeek == DayOfWeek.Sunday)
                    return new Dzien(data, niedziela, Time.Zero);
                if (data.DayOfWeek == DayOfWeek.Saturday)
                    return new Dzien(data, wolny, Time.Zero);
                return new Dzien(data, pracy, kalendarz.NormaDobowa);
            }
        }

        public CzasDni Norma(FromTo okres) => CzasDni.Suma(okres.Select(d => this[d].Czas));
    }

    public class KalkulatorPlanu
    {
        public KalkulatorPlanu(Pracownik pracownik)
        {
            Pracownik = pracownik;
        }

        public Pracownik Pracownik { get; }

        // Stand-in trzyma wszystkie dni w pamięci, nie ma czego wczytywać.
        public void LoadOkres(FromTo okres)
        {
        }

        /// <summary>
        /// Dzień planu, a bez niego dzień kalendarza pracownika.
        /// </summary>
        public Dzien this[Date data] =>
            (Dzien)Pracownik.DniPlanu[data] ?? new KalkulatorKalendarza(Pracownik[data].Etat.Kalendarz)[data];

        public CzasDni Norma(FromTo okres) => CzasDni.Suma(okres.Select(d => this[d].Czas));

        /// <summary>
        /// normaDobowa razy wymiar za każdy dzień pracy kalendarza pracownika.
        /// </summary>
        public CzasDni NormaKodeksowaWym(Fraction wymiar, Time normaDobowa, FromTo okres) =>
            CzasDni.Suma(okres.Where(d => new KalkulatorKalendarza(Pracownik[d].Etat.Kalendarz)[d].Definicja.Typ == TypDnia.Pracy)
                .Select(d => normaDobowa.Razy(wymiar)));
    }

    public class KalkulatorPracy
    {
        FromTo wczytany = FromTo.Empty;

        public KalkulatorPracy(Pracownik pracownik)
        {
            Pracownik = pracownik;
        }

        internal Pracownik Pracownik { get; }

        public void LoadOkres(FromTo okres) => wczytany = okres;

        /// <summary>
        /// Strefy dnia pracy, a bez niego dzień planu; w dniu zestawienia pracy jego strefy, z Tag = zestawienie.
        /// </summary>
        public Dzien this[Date data]
        {
            get
            {
                Dzien plan = Pracownik.Czasy.KalkPlanu[data];
                ZestawieniePracy zp = Pracownik.Zestawienia.FirstOrDefault(z => z.Okres.Contains(new FromTo(data, data)));
                if (zp != null)
                    return new Dzien(data, plan.Definicja, Dzien.CzasPracy(zp.Strefy), zp.Strefy) { Tag = zp };
                DzienPracy dp = Pracownik.DniPracy[data];
                return dp == null ? plan : new Dzien(data, plan.Definicja, dp.Czas, dp.Strefy);
            }
        }

        /// <summary>
        /// Dzień spoza okresu, albo spoza okresu wczytanego przez LoadOkres, nie da się przejść.
        /// </summary>
        public void Test(Dzien dzien, FromTo okres)
        {
            if (!(okres * wczytany).Contains(new FromTo(dzien.Data, dzien.Data)))
                throw new InvalidOperationException("Dzień " + dzien.Data + " nie jest wczytany");
        }

        public IEnumerable<Nieobecnosc> Nieobecnosci(FromTo okres, bool całe) => Pracownik.Czasy.Nieobecnosci(okres, całe);
    }

    /// <summary>
    /// Prosty zastępnik reguł nadgodzin hosta. Dobowe: praca dnia ponad plan, 50% w dzień pracy planu,
    /// 100% (także N100Doba) w inny. Okresowe: praca okresu minus plan minus dobowe, gdy dodatnie, 100%.
    /// Dzień bez zapisu pracy liczy się jako przepracowany wg planu.
    /// </summary>
    public class KalkulatorNadgodzin
    {
        readonly KalkulatorPracy kalkulator;

        public KalkulatorNadgodzin(KalkulatorPracy kalkulator)
        {
            this.kalkulator = kalkulator;
        }

        public enum TrybRozliczaniaNadgodzin
        {
            Pełny,
            TylkoDobowe,
            TylkoOkresowe
        }

        public TrybRozliczaniaNadgodzin TrybRozliczania { get; set; }

        // Dodatek przekazuje zawsze Time.Zero; stand-in go nie używa.
        public WynikNadgodzin Nadgodziny(FromTo okres, Time czas)
        {
            Pracownik pracownik = kalkulator.Pracownik;
            Time praca = Time.Zero, plan = Time.Zero, n50 = Time.Zero, n100Doba = Time.Zero;
            foreach (Date data in okres)
            {
                Dzien dzienPlanu = pracownik.Czasy.KalkPlanu[data];
                Time przepracowany = pracownik.DniPracy[data]?.Czas ?? dzienPlanu.Czas;
                praca += przepracowany;
                plan += dzienPlanu.Czas;
                if (przepracowany <= dzienPlanu.Czas)
                    continue;
                if (dzienPlanu.Definicja.Typ == TypDnia.Pracy)
                    n50 += przepracowany - dzienPlanu.Czas;
                else
                    n100Doba += przepracowany - dzienPlanu.Czas;
            }
            Time okresowe = praca - plan - n50 - n100Doba;
            if (okresowe < Time.Zero || TrybRozliczania == TrybRozliczaniaNadgodzin.TylkoDobowe)
                okresowe = Time.Zero;
            if (TrybRozliczania == TrybRozliczaniaNadgodzin.TylkoOkresowe)
                n50 = n100Doba = Time.Zero;
            return new WynikNadgodzin(n50, n100Doba + okresowe, Time.Zero, n100Doba, false);
        }
    }

    /// <summary>
    /// Wynik kalkulatora nadgodzin hosta.
    /// </summary>
    public class WynikNadgodzin
    {
        public WynikNadgodzin(Time n50, Time n100, Time nSW, Time n100Doba, bool swSob)
        {
            N50 = n50;
            N100 = n100;
            NSW = nSW;
            N100Doba = n100Doba;
            SwSob = swSob;
        }

        public Time N50 { get; }
        public Time N100 { get; }
        public Time NSW { get; }
        public Time N100Doba { get; }
        public bool SwSob { get; }
    }
}
