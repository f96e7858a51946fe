// Stand-in of the payroll host's API, written from the add-in's calls only; not the host itself.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Soneta.Types
{
    /// <summary>
    /// Czas w minutach. Empty jest równy tylko sobie, a w działaniach i porównaniach liczy się jak zero.
    /// </summary>
    public readonly struct Time
    {
        readonly int minuty;
        readonly bool pusty;

        Time(int minuty, bool pusty)
        {
            this.minuty = minuty;
            this.pusty = pusty;
        }

        public Time(int godziny, int minuty) : this(godziny * 60 + minuty, false)
        {
        }

        public static readonly Time Zero = new Time(0, 0);
        public static readonly Time Midnight = new Time(24, 0);
        public static readonly Time Empty = new Time(0, true);

        public double TotalHours => minuty / 60.0;

        internal Time Razy(double mnożnik) => new Time(0, (int)Math.Round(minuty * mnożnik));

        public static Time operator +(Time a, Time b) => new Time(0, a.minuty + b.minuty);
        public static Time operator -(Time a, Time b) => new Time(0, a.minuty - b.minuty);
        public static bool operator ==(Time a, Time b) => a.pusty == b.pusty && a.minuty == b.minuty;
        public static bool operator !=(Time a, Time b) => !(a == b);
        public static bool operator <(Time a, Time b) => a.minuty < b.minuty;
        public static bool operator >(Time a, Time b) => a.minuty > b.minuty;
        public static bool operator <=(Time a, Time b) => a.minuty <= b.minuty;
        public static bool operator >=(Time a, Time b) => a.minuty >= b.minuty;

        public override string ToString()
        {
            if (pusty)
                return "";
            int m = Math.Abs(minuty);
            return (minuty < 0 ? "-" : "") + (m / 60) + ":" + (m % 60).ToString("00");
        }
    }

    /// <summary>
    /// Dzień kalendarzowy; Empty jest wcześniejszy od każdego innego.
    /// </summary>
    public readonly struct Date : IComparable<Date>
    {
        readonly DateTime data;

        Date(DateTime data)
        {
            this.data = data;
        }

        public Date(int rok, int miesiąc, int dzień) : this(new DateTime(rok, miesiąc, dzień))
        {
        }

        public static readonly Date Empty = default;

        public int Year => data.Year;
        internal int Month => data.Month;
        public DayOfWeek DayOfWeek => data.DayOfWeek;
        internal int DniDo(Date koniec) => (int)(koniec.data - data).TotalDays;

        public Date FirstDayYear() => new Date(data.Year, 1, 1);
        public Date LastDayYear() => new Date(data.Year, 12, 31);

        public static Date operator +(Date d, int dni) => new Date(d.data.AddDays(dni));
        public static bool operator ==(Date a, Date b) => a.data == b.data;
        public static bool operator !=(Date a, Date b) => a.data != b.data;
        public static bool operator <(Date a, Date b) => a.data < b.data;
        public static bool operator >(Date a, Date b) => a.data > b.data;
        public static bool operator <=(Date a, Date b) => a.data <= b.data;
        public static bool operator >=(Date a, Date b) => a.data >= b.data;

        public int CompareTo(Date other) => data.CompareTo(other.data);

        public override string ToString() => this == Empty ? "(empty)" : data.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Okres dni od From do To włącznie; wylicza się jako kolejne daty.
    /// </summary>
    public readonly struct FromTo : IEnumerable<Date>
    {
        public FromTo(Date from, Date to)
        {
            From = from;
            To = to;
        }

        public static readonly FromTo Empty = default;

        public Date From { get; }
        public Date To { get; }
        public int Days => this == Empty ? 0 : From.DniDo(To) + 1;

        public bool Contains(FromTo okres) => From <= okres.From && okres.To <= To;

        public static FromTo Year(Date data) => new FromTo(data.FirstDayYear(), data.LastDayYear());

        public YearMonth ToYearMonth() => new YearMonth(From);

        // Lista okresów stand-inu to sam okres; BreakByMonth tnie go na końcach miesięcy.
        public FromTo ToPeriods() => this;

        public IEnumerable<FromTo> BreakByMonth()
        {
            for (YearMonth ym = ToYearMonth(); this != Empty && ym.FirstDay <= To; ym = ym + 1)
                yield return this * ym;
        }

        public static FromTo operator *(FromTo a, FromTo b)
        {
            Date from = a.From > b.From ? a.From : b.From;
            Date to = a.To < b.To ? a.To : b.To;
            return from <= to && a != Empty && b != Empty ? new FromTo(from, to) : Empty;
        }

        public static bool operator ==(FromTo a, FromTo b) => a.From == b.From && a.To == b.To;
        public static bool operator !=(FromTo a, FromTo b) => !(a == b);

        public IEnumerator<Date> GetEnumerator()
        {
            for (Date d = From; this != Empty && d <= To; d += 1)
                yield return d;
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public readonly struct YearMonth
    {
        readonly int miesiące;

        public YearMonth(int rok, int miesiąc)
        {
            miesiące = rok * 12 + miesiąc - 1;
        }

        public YearMonth(Date data) : this(data.Year, data.Month)
        {
        }

        public int Year => miesiące / 12;
        public Date FirstDay => new Date(Year, miesiące % 12 + 1, 1);
        public Date LastDay => (this + 1).FirstDay + -1;

        public static int operator -(YearMonth a, YearMonth b) => a.miesiące - b.miesiące;
        public static YearMonth operator +(YearMonth a, int n) => new YearMonth(0, a.miesiące + n + 1);
        public static YearMonth operator -(YearMonth a, int n) => a + -n;

        public static implicit operator FromTo(YearMonth ym) => new FromTo(ym.FirstDay, ym.LastDay);
    }

    /// <summary>
    /// Przedział na osi czasu dwóch dób: początek From i długość Time.
    /// </summary>
    public readonly struct FromTime
    {
        public FromTime(Time from, Time time)
        {
            From = from;
            Time = time;
        }

        public Time From { get; }
        public Time Time { get; }
        public Time To => From + Time;

        public bool IsIntersection(FromTime ft) => (From > ft.From ? From : ft.From) < (To < ft.To ? To : ft.To);

        public FromTime Intersection(FromTime ft)
        {
            Time from = From > ft.From ? From : ft.From;
            Time to = To < ft.To ? To : ft.To;
            return new FromTime(from, to > from ? to - from : Time.Zero);
        }
    }

    /// <summary>
    /// Zbiór rozłącznych przedziałów; nakładające się są łączone.
    /// </summary>
    public class FromTimes
    {
        readonly List<FromTime> przedziały = new List<FromTime>();

        FromTimes(IEnumerable<FromTime> lista)
        {
            foreach (FromTime ft in lista.Where(x => x.Time > Time.Zero).OrderBy(x => x.From.TotalHours))
            {
                if (przedziały.Count > 0 && ft.From <= przedziały[^1].To)
                {
                    FromTime ostatni = przedziały[^1];
                    przedziały[^1] = new FromTime(ostatni.From, (ft.To > ostatni.To ? ft.To : ostatni.To) - ostatni.From);
                }
                else
                    przedziały.Add(ft);
            }
        }

        public static readonly FromTimes Empty = new FromTimes(new FromTime[0]);

        public static FromTimes New(FromTime ft) => Empty.Add(ft);

        public FromTimes Add(FromTime ft) => new FromTimes(przedziały.Append(ft));

        public FromTimes Intersection(FromTimes inne) =>
            new FromTimes(from a in przedziały from b in inne.przedziały select a.Intersection(b));

        public Time Time => przedziały.Aggregate(Time.Zero, (suma, ft) => suma + ft.Time);
        public Time To => przedziały.Count == 0 ? Time.Zero : przedziały[^1].To;

        public static bool operator ==(FromTimes a, FromTimes b) => a.przedziały.SequenceEqual(b.przedziały);
        public static bool operator !=(FromTimes a, FromTimes b) => !(a == b);
    }

    /// <summary>
    /// Procent; 1 oznacza 100%.
    /// </summary>
    public readonly struct Percent
    {
        readonly decimal wartość;

        public Percent(decimal wartość)
        {
            this.wartość = wartość;
        }

        public Percent(int a, int b) : this((decimal)a / b)
        {
        }

        public static readonly Percent Zero = new Percent(0m);

        public static double operator *(double a, Percent p) => a * (double)p.wartość;
        public static DoubleCy operator *(DoubleCy a, Percent p) => new DoubleCy(a.Value * (double)p.wartość);
        public static bool operator ==(Percent a, Percent b) => a.wartość == b.wartość;
        public static bool operator !=(Percent a, Percent b) => a.wartość != b.wartość;
        public static bool operator <=(Percent a, Percent b) => a.wartość <= b.wartość;
        public static bool operator >=(Percent a, Percent b) => a.wartość >= b.wartość;

        public override string ToString() => (wartość * 100).ToString("0.##", CultureInfo.InvariantCulture) + "%";
    }

    public readonly struct Currency
    {
        public Currency(decimal value)
        {
            Value = value;
        }

        public decimal Value { get; }

        public static bool operator ==(Currency a, decimal b) => a.Value == b;
        public static bool operator !=(Currency a, decimal b) => a.Value != b;
        public static DoubleCy operator /(Currency a, Time t) => new DoubleCy((double)a.Value / t.TotalHours);
        public static explicit operator DoubleCy(Currency a) => new DoubleCy((double)a.Value);
    }

    public readonly struct DoubleCy
    {
        public DoubleCy(double value)
        {
            Value = value;
        }

        public double Value { get; }

        public static readonly DoubleCy Zero = new DoubleCy(0.0);

        public static explicit operator DoubleCy(double value) => new DoubleCy(value);
        public static DoubleCy operator +(DoubleCy a, DoubleCy b) => new DoubleCy(a.Value + b.Value);
        public static DoubleCy operator -(DoubleCy a, DoubleCy b) => new DoubleCy(a.Value - b.Value);
        public static DoubleCy operator *(DoubleCy a, Time t) => new DoubleCy(a.Value * t.TotalHours);
        public static DoubleCy operator /(DoubleCy a, Time t) => new DoubleCy(a.Value / t.TotalHours);
        public static DoubleCy operator *(DoubleCy a, decimal b) => new DoubleCy(a.Value * (double)b);

        public override string ToString() => Value.ToString("0.00", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Ułamek etatu.
    /// </summary>
    public readonly struct Fraction
    {
        readonly int licznik;
        readonly int mianownik;

        public Fraction(int licznik, int mianownik)
        {
            this.licznik = licznik;
            this.mianownik = mianownik;
        }

        public static implicit operator double(Fraction f) => (double)f.licznik / f.mianownik;
    }
}
