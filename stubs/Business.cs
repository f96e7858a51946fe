// Stand-in of the payroll host's API, written from the add-in's calls only; not the host itself.
using System.Collections.Generic;
using System.Linq;
using Soneta.Kalend;
using Soneta.Place;
using Soneta.Types;

namespace Soneta
{
    [System.AttributeUsage(System.AttributeTargets.Method)]
    public class AddInAttribute : System.Attribute
    {
        public AddInAttribute(string id)
        {
            Id = id;
        }

        public string Id { get; }
    }
}

namespace Soneta.Business
{
    public interface ISessionable
    {
        Session Session { get; }
    }

    public interface IRow
    {
    }

    /// <summary>
    /// Sesja trzyma dane modułów: definicje stref i kalendarze, ustawienia płac.
    /// </summary>
    public class Session : ISessionable
    {
        internal KalendModule Kalend;
        internal PlaceModule Place;

        Session ISessionable.Session => this;
    }

    /// <summary>
    /// Wartości obowiązujące od dat; przed pierwszą datą obowiązuje pierwsza wartość.
    /// </summary>
    public class Historia<T>
    {
        readonly SortedList<Date, T> wpisy = new SortedList<Date, T>();
        readonly T brak;

        public Historia(T brak = default)
        {
            this.brak = brak;
        }

        public void Dodaj(Date od, T wartość) => wpisy[od] = wartość;

        public T this[Date data] =>
            wpisy.Count == 0 ? brak : wpisy.LastOrDefault(w => w.Key <= data, wpisy.First()).Value;

        internal T Ostatni => wpisy.Count == 0 ? brak : wpisy.Values[wpisy.Count - 1];

        public bool GetBool(Date data) => this[data] is true;
    }

    /// <summary>
    /// Cechy rekordu; cecha nigdy nie ustawiona ma wartość false.
    /// </summary>
    public class Features
    {
        readonly Dictionary<string, Historia<object>> cechy = new Dictionary<string, Historia<object>>();

        public void Set(string nazwa, object wartość) => Set(nazwa, Date.Empty, wartość);

        public void Set(string nazwa, Date od, object wartość)
        {
            if (!cechy.ContainsKey(nazwa))
                cechy[nazwa] = new Historia<object>(false);
            cechy[nazwa].Dodaj(od, wartość);
        }

        public Historia<object> GetHistory(string nazwa) =>
            cechy.TryGetValue(nazwa, out var historia) ? historia : new Historia<object>(false);

        public bool GetBool(string nazwa) => GetHistory(nazwa).Ostatni is true;

        public Time GetTime(string nazwa) => GetHistory(nazwa).Ostatni is Time czas ? czas : Time.Zero;
    }
}

namespace Soneta.Tools
{
    using System;
    using Soneta.Business;

    public static class Bool
    {
        public class Item
        {
            readonly Func<Dzien, bool> warunek;

            public Item(Func<Dzien, bool> warunek)
            {
                this.warunek = warunek;
            }

            internal bool Spełniony(Dzien dzien) => warunek(dzien);
        }

        /// <summary>
        /// Prawda, gdy dzień spełnia każdy warunek, więc i dla pustej listy.
        /// </summary>
        public static bool Evaluate(Dzien dzien, Item[] warunki) => warunki.All(w => w.Spełniony(dzien));
    }

    public class UnexpectedValueException : Exception
    {
        public UnexpectedValueException(IRow row, string property) : base($"Nieoczekiwana wartość {property} w {row}")
        {
        }
    }
}
