// Stand-in of the payroll host's API, written from the add-in's calls only; not the host itself.
using System.Collections.Generic;
using System.Linq;
using Soneta.Business;
using Soneta.Kalend;
using Soneta.KadryPlace;
using Soneta.Place;
using Soneta.Types;

namespace Soneta.Kadry
{
    public class KadryModule
    {
        readonly Session session;

        KadryModule(Session session)
        {
            this.session = session;
        }

        public static KadryModule GetInstance(Session session) => new KadryModule(session);

        public KalendModule Kalend => KalendModule.GetInstance(session);
    }

    public class Pracownik : ISessionable
    {
        public Pracownik(Session session)
        {
            Session = session;
        }

        public Session Session { get; }
        public Historia<PracHistoria> Historia { get; } = new Historia<PracHistoria>();
        public PracHistoria this[Date data] => Historia[data];
        public CzasyPracownika Czasy => new CzasyPracownika(this);
        public Dni<DzienPlanu> DniPlanu { get; } = new Dni<DzienPlanu>();
        public Dni<DzienPracy> DniPracy { get; } = new Dni<DzienPracy>();
        public List<Dodatek> Dodatki { get; } = new List<Dodatek>();
        public Features Features { get; } = new Features();
        public List<Nieobecnosc> Nieobecnosci { get; } = new List<Nieobecnosc>();
        public List<ZestawieniePracy> Zestawienia { get; } = new List<ZestawieniePracy>();
    }

    /// <summary>
    /// Dni pracownika wg daty; dzień bez zapisu daje null.
    /// </summary>
    public class Dni<T> where T : class
    {
        readonly SortedList<Date, T> dni = new SortedList<Date, T>();

        public void Dodaj(Date data, T dzien) => dni[data] = dzien;

        public T this[Date data] => dni.TryGetValue(data, out T dzien) ? dzien : null;

        public IEnumerable<T> this[FromTo okres] => dni.Where(d => okres.From <= d.Key && d.Key <= okres.To).Select(d => d.Value);
    }

    public class CzasyPracownika
    {
        readonly Pracownik pracownik;

        internal CzasyPracownika(Pracownik pracownik)
        {
            this.pracownik = pracownik;
        }

        public KalkulatorPlanu KalkPlanu => new KalkulatorPlanu(pracownik);
        public KalkulatorPracy KalkPracy => new KalkulatorPracy(pracownik);

        public CzasDni Norma(FromTo okres) => KalkPlanu.Norma(okres);

        /// <summary>
        /// Nieobecności, które zachodzą na okres.
        /// </summary>
        public IEnumerable<Nieobecnosc> Nieobecnosci(FromTo okres, bool całe) =>
            pracownik.Nieobecnosci.Where(n => n.Okres * okres != FromTo.Empty);
    }

    public class PracHistoria
    {
        public PracHistoria(Pracownik pracownik)
        {
            Pracownik = pracownik;
        }

        public Pracownik Pracownik { get; }
        public Etat Etat { get; } = new Etat();
        public StopienNiepelnosp StopienNiepelnosp { get; } = new StopienNiepelnosp();
        public WlascicielInfo Wlasciciel { get; } = new WlascicielInfo();
    }

    public class Etat
    {
        public Zaszeregowanie Zaszeregowanie { get; } = new Zaszeregowanie();
        public Fraction Wymiar { get; set; } = new Fraction(1, 1);
        public Kalendarz Kalendarz { get; set; }
        public FromTo OkresZatrudnienia { get; set; }
    }

    public class Zaszeregowanie : IRow
    {
        public Currency Stawka { get; set; }
        public TypStawkiZaszeregowania TypStawki { get; set; }
        public RodzajStawkiZaszeregowania RodzajStawki { get; set; }
        public Fraction Wymiar { get; set; } = new Fraction(1, 1);

        // Stand-in ma jedną stawkę zaszeregowania, obowiązującą w każdym dniu.
        public Currency AktualnaStawka(Date data) => Stawka;
    }

    public enum TypStawkiZaszeregowania
    {
        Kwotowy,
        Procentowy
    }

    public enum RodzajStawkiZaszeregowania
    {
        Brak,
        Miesięczna,
        Godzinowa
    }

    public class StopienNiepelnosp
    {
        public StNiepełnosprawności Stopien { get; set; }
    }

    public enum StNiepełnosprawności
    {
        Brak,
        Pierwszy,
        Drugi
    }

    public class WlascicielInfo
    {
        public RodzajeObnizeniaPodstawZUS RodzajObnizeniaPodstawyZUS { get; set; }
    }

    public enum RodzajeObnizeniaPodstawZUS
    {
        Brak,
        WgDochoduDeklarowanego
    }

    public class Dodatek
    {
        public Historia<DodHistoria> Historia { get; } = new Historia<DodHistoria>();
    }

    public class DodHistoria
    {
        public FromTo Okres { get; set; }
        public DefinicjaElementu Element { get; set; }
        public Currency Podstawa { get; set; }
        public Percent Procent { get; set; }
    }
}
