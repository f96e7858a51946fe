/*
 * Static helpers that turn an employee's grade rate into hourly bases and sum zone times from
 * calendar days for payroll elements. The Podstawa and PodstawaNormaKodeksowa methods parse the
 * rate valid at a period's end and divide it by norm hours, returning zero when the norm is zero.
 * The GetNP and GetNdo methods sum zones whose definitions are looked up by fixed identifiers in
 * the session's calendar module. OdchyłkiDoNadgodzin calls GetNdoAllDayTime for each work day
 * before comparing the total with the period norm. The class holds no state.
 */
using Soneta.Business;
using Soneta.Kadry;
using Soneta.Kalend;
using Soneta.Place;
using Soneta.Tools;
using Soneta.Types;
using System;
using System.Data.Common;
using System.Globalization;
using System.Linq;

namespace dorbenor.place.Norlador
{
public class Tools
{
/// <summary>
/// For a first or second disability degree, the norm comes from NormaWym, which takes the
/// position's working-time fraction, and the rate is divided by its hours alone. Otherwise the code
/// norm hours are multiplied by the fraction: a rate of 4000 with a 160 h norm and a fraction of
/// 0.5 gives 4000 / 80 = 50.
/// </summary>
public static DoubleCy Podstawa(WypElement element)
{
Pracownik pracownik = element.Pracownik;
// The rate is formatted and parsed with the same current culture, so the decimal separator matches
// in both steps.
double val = double.Parse(pracownik[element.Okres.To].Etat.Zaszeregowanie.Stawka.Value.ToString(CultureInfo.CurrentCulture));
var prach = pracownik[element.Okres.To];
CzasDni norma;
if (prach.StopienNiepelnosp.Stopien == StNiepełnosprawności.Pierwszy || prach.StopienNiepelnosp.Stopien == StNiepełnosprawności.Drugi)
{
norma = KalkulatorKodeksowy.NormaWym(prach.Etat.Wymiar, prach.Etat.Kalendarz.NormaDobowa, element.Okres);
if (norma.Czas == Time.Zero)
return DoubleCy.Zero;
return new DoubleCy(val / (norma.Czas).TotalHours);
}
else
{
norma = KalkulatorKodeksowy.Norma(element.Okres);
if (norma.Czas == Time.Zero)
return DoubleCy.Zero;
return new DoubleCy(val / ((norma.Czas).TotalHours * ((double)element.Pracownik[element.Okres.To].Etat.Wymiar)));
}
}

/// <summary>
/// Same calculation, but the history record and the norm come from the given period instead of the
/// element's own period.
/// </summary>
public static DoubleCy Podstawa(WypElement element, FromTo okres)
{
double val = double.Parse(element.Pracownik[okres.To].Etat.Zaszeregowanie.Stawka.Value.ToString(CultureInfo.CurrentCulture));
var prach = element.Pracownik[okres.To];
CzasDni norma;
if (prach.StopienNiepelnosp.Stopien == StNiepełnosprawności.Pierwszy || prach.StopienNiepelnosp.Stopien == StNiepełnosprawności.Drugi)
{
norma = KalkulatorKodeksowy.NormaWym(prach.Etat.Wymiar, prach.Etat.Kalendarz.NormaDobowa, okres);
if (norma.Czas == Time.Zero)
return DoubleCy.Zero;
return new DoubleCy(val / (norma.Czas).TotalHours);
}
else
{
norma = KalkulatorKodeksowy.Norma(okres);
if (norma.Czas == Time.Zero)
return DoubleCy.Zero;
return new DoubleCy(val / ((norma.Czas).TotalHours *((double)element.Pracownik[okres.To].Etat.Wymiar)));
}
}

/// <summary>
/// Ignores disability and uses the code norm of the month returned by ToYearMonth, scaled by the
/// working-time fraction.
/// </summary>
internal static DoubleCy PodstawaNormaKodeksowa(WypElement element)
{
double val = double.Parse(element.Pracownik[element.Okres.To].Etat.Zaszeregowanie.Stawka.Value.ToString(CultureInfo.CurrentCulture));
CzasDni norma = KalkulatorKodeksowy.Norma(element.Okres.ToYearMonth());
if (norma.Czas == Time.Zero)
return DoubleCy.Zero;
return new DoubleCy(val / ((norma.Czas).TotalHours * ((double)element.Pracownik[element.Okres.To].Etat.Wymiar)));
}

internal static DoubleCy PodstawaNormaKodeksowa(WypElement element, FromTo okres)
{
double val = double.Parse(element.Pracownik[okres.To].Etat.Zaszeregowanie.Stawka.Value.ToString(CultureInfo.CurrentCulture));
CzasDni norma = KalkulatorKodeksowy.Norma(okres.ToYearMonth());
if (norma.Czas == Time.Zero)
return DoubleCy.Zero;
return new DoubleCy(val / ((norma.Czas).TotalHours * ((double)element.Pracownik[okres.To].Etat.Wymiar)));
}

/// <summary>
/// Returns the raw grade rate, not divided by any norm.
/// </summary>
public static DoubleCy Podstawa2(WypElement element)
{
double val = double.Parse(element.Pracownik[element.Okres.To].Etat.Zaszeregowanie.Stawka.Value.ToString(CultureInfo.CurrentCulture));
return new DoubleCy(val);
}

/// <summary>
/// Percentage grades are passed to the lowest-wage hourly helper. A default-kind rate is returned
/// unchanged. Monthly and hourly rates are divided by the standard calendar's norm over okres. A
/// monthly rate of zero is first replaced by a configured minimum, chosen by the Wlasciciel's
/// RodzajObnizeniaPodstawyZUS.
/// </summary>
public static DoubleCy StawkaZaszeregowania1hStandard(Pracownik pracownik, FromTo okres, Date data, bool normatywna = false)
{
PracHistoria prach = pracownik[data];
Zaszeregowanie zasz = prach.Etat.Zaszeregowanie;
if (zasz.TypStawki == TypStawkiZaszeregowania.Procentowy)
return AlgorytmyPłacowe.NajniższeWynagrodzenie1h(pracownik, data, normatywna);
Currency stawka = zasz.AktualnaStawka(data);
switch (zasz.RodzajStawki)
{
case default(RodzajStawkiZaszeregowania):
return (DoubleCy)stawka;
case RodzajStawkiZaszeregowania.Miesięczna:
if (stawka == 0.0M)
{
var pp = PlaceModule.GetInstance(pracownik);
if (prach.Wlasciciel.RodzajObnizeniaPodstawyZUS == RodzajeObnizeniaPodstawZUS.WgDochoduDeklarowanego)
stawka = pp.Config.Wynagrodzenia.MinimalnyDochódDeklarowany[data];
else
stawka = pp.Config.Wynagrodzenia.MinimalnyDochódRozpDział[data];
}
// Monthly rates fall through so that they share the norm division below.
goto case RodzajStawkiZaszeregowania.Godzinowa;
case RodzajStawkiZaszeregowania.Godzinowa:
// Uses the standard calendar, not the employee's own. Its period is loaded before Norma is read.
KalkulatorKalendarza kalk = new KalkulatorKalendarza(KalendModule.GetInstance(pracownik).Kalendarze.Standard);
kalk.LoadOkres(okres);
CzasDni norma = kalk.Norma(okres);
return (stawka / norma.Czas);
default:
throw new UnexpectedValueException(zasz, "RodzajStawki");
}
}

/// <summary>
/// Uses the calendar month that contains data and the grade's working-time fraction. When
/// normatywna is set, the norm comes from the code calculator; otherwise it comes from the
/// employee's plan calculator.
/// </summary>
public static DoubleCy StawkaZaszeregowania1h(Pracownik pracownik, Date data, bool normatywna = false)
{
PracHistoria prach = pracownik[data];
Zaszeregowanie zasz = prach.Etat.Zaszeregowanie;
if (zasz.TypStawki == TypStawkiZaszeregowania.Procentowy)
return AlgorytmyPłacowe.NajniższeWynagrodzenie1h(pracownik, data, normatywna);
Currency stawka = zasz.AktualnaStawka(data);
switch (zasz.RodzajStawki)
{
case default(RodzajStawkiZaszeregowania):
return (DoubleCy)stawka;
case RodzajStawkiZaszeregowania.Miesięczna:
if (stawka == 0.0M)
{
var pp = PlaceModule.GetInstance(pracownik);
if (prach.Wlasciciel.RodzajObnizeniaPodstawyZUS == RodzajeObnizeniaPodstawZUS.WgDochoduDeklarowanego)
stawka = pp.Config.Wynagrodzenia.MinimalnyDochódDeklarowany[data];
else
stawka = pp.Config.Wynagrodzenia.MinimalnyDochódRozpDział[data];
}
goto case RodzajStawkiZaszeregowania.Godzinowa;
case RodzajStawkiZaszeregowania.Godzinowa:

YearMonth yearMonth = new YearMonth(data);
Time norma = normatywna ? KalkulatorKodeksowy.NormaWym(zasz.Wymiar, prach.Etat.Kalendarz.NormaDobowa, yearMonth).Czas : pracownik.Czasy.KalkPlanu.NormaKodeksowaWym(zasz.Wymiar, prach.Etat.Kalendarz.NormaDobowa, yearMonth).Czas;
return stawka / norma;
default:
throw new UnexpectedValueException(zasz, "RodzajStawki");
}
}

/// <summary>
/// Only Roboczy and Świąteczny days count; other day types give zero. The two zone times are added,
/// and a negative total is clamped to zero.
/// </summary>
public static Time GetNPTime(Dzien dzien, Session ses)
{
KadryModule kadry = KadryModule.GetInstance(ses);
DefinicjaStrefy strefaNDOpr = kadry.Kalend.DefinicjeStref[new Guid("beb9edf2-2524-4e73-bbc5-8b36fbee0b03")];
DefinicjaStrefy strefaNDNOPr = kadry.Kalend.DefinicjeStref[new Guid("00000000-0006-0001-0001-000000000000")];
Time retVal = Time.Zero;
if (dzien.Definicja.Typ != TypDnia.Roboczy && dzien.Definicja.Typ != TypDnia.Świąteczny)
return (retVal > Time.Zero ? retVal : Time.Zero);
foreach (var strefa in dzien)
{
if (strefa.Definicja == strefaNDOpr)
retVal += strefa.Czas;
if (strefa.Definicja == strefaNDNOPr)
retVal += strefa.Czas;
}
return (retVal > Time.Zero ? retVal : Time.Zero);
}

/// <summary>
/// Same sum as GetNPTime, but without the day-type filter.
/// </summary>
public static Time GetNPTimeRozliczeniaDobowe(Dzien dzien, Session ses)
{
KadryModule kadry = KadryModule.GetInstance(ses);
DefinicjaStrefy strefaNDOpr = kadry.Kalend.DefinicjeStref[new Guid("beb9edf2-2524-4e73-bbc5-8b36fbee0b03")];
DefinicjaStrefy strefaNDNOPr = kadry.Kalend.DefinicjeStref[new Guid("00000000-0006-0001-0001-000000000000")];
Time retVal = Time.Zero;
foreach (var strefa in dzien)
{
if (strefa.Definicja == strefaNDOpr)
retVal += strefa.Czas;
if (strefa.Definicja == strefaNDNOPr)
retVal += strefa.Czas;
}
return (retVal > Time.Zero ? retVal : Time.Zero);
}

/// <summary>
/// NDO time is returned only when the day also has positive time in either of the two other zones;
/// otherwise the result is zero.
/// </summary>
public static Time GetNdoTime(Dzien dzien, Session ses)
{
KadryModule kadry = KadryModule.GetInstance(ses);
DefinicjaStrefy strefaNDO = kadry.Kalend.DefinicjeStref[new Guid("ae4b717f-2946-445b-8dba-31735d6fce68")];                         // NDO
DefinicjaStrefy strefaNDOpr = kadry.Kalend.DefinicjeStref[new Guid("beb9edf2-2524-4e73-bbc5-8b36fbee0b03")];                        // NDOpr
DefinicjaStrefy strefaNDNOPr = kadry.Kalend.DefinicjeStref[new Guid("00000000-0006-0001-0001-000000000000")];
Time retVal = Time.Zero;
Time czasNadgodzinPlanu = Time.Zero;
if (dzien.Definicja.Typ != TypDnia.Roboczy && dzien.Definicja.Typ != TypDnia.Świąteczny)
return retVal;
foreach (var strefa in dzien)
{
if (strefa.Definicja == strefaNDO)
retVal += strefa.Czas;
//nadgodziny z planu
if (strefa.Definicja == strefaNDOpr)
czasNadgodzinPlanu += strefa.Czas;
if (strefa.Definicja == strefaNDNOPr)
czasNadgodzinPlanu += strefa.Czas;
}
return (czasNadgodzinPlanu > Time.Zero && retVal > Time.Zero ? retVal : Time.Zero);
}

/// <summary>
/// Sums the NDO, the second and the third zone over every zone of the work day. If the lookup of
/// the third definition throws, a fallback identifier is tried instead, and an exception from that
/// lookup propagates.
/// </summary>
public static Time GetNdoAllDayTime(DzienPracy dzien, Session ses)
{
    KadryModule kadry = KadryModule.GetInstance(ses);
    DefinicjaStrefy ndo = kadry.Kalend.DefinicjeStref[new Guid("ae4b717f-2946-445b-8dba-31735d6fce68")];                         // NDO
    DefinicjaStrefy wodf = kadry.Kalend.DefinicjeStref[new Guid("0ee8a3ca-46a3-4e9d-b6c2-fde35ce9b2cf")];

    DefinicjaStrefy topp = null;
    try
    {
        topp = kadry.Kalend.DefinicjeStref[new Guid("9869d4fa-45f6-4ea1-9815-216f13b0621d")]; // TOPP
    }
    catch
    {
        if (topp == null)
            topp = kadry.Kalend.DefinicjeStref[new Guid("d5ad8389-a2aa-4085-842e-0e0a473baa4f")]; // UOP
    }
    if (topp is not null)
        return dzien.Strefy.Where(strefa => strefa.Definicja == ndo || strefa.Definicja == wodf || strefa.Definicja == topp)
                     .Aggregate(Time.Zero, (current, strefa) => current + strefa.Czas);
    else
        return dzien.Strefy.Where(strefa => strefa.Definicja == ndo || strefa.Definicja == wodf)
                     .Aggregate(Time.Zero, (current, strefa) => current + strefa.Czas);
}

/// <summary>
/// Sums zones whose codes are in definicje. Only dates count that have a work day, a Świąteczny
/// plan day, are not a Sunday and have a calendar with the NadgodzinyBezDoplaty feature.
/// </summary>
public static Time OdchyłkiDoNadgodzinBezDoplaty(FromTo okres, Pracownik pracownik)
{
Time time = Time.Zero;
var kalk = pracownik.Czasy.KalkPlanu;
kalk.LoadOkres(okres);
string[] definicje = { "NDO", "NP", "NP_", "" };

foreach (Date date in okres)
{
var dzienPlanu = kalk[date];
var dzienPracy = pracownik.DniPracy[date];
if (dzienPracy is not null && dzienPlanu.Definicja.Typ == TypDnia.Świąteczny && date.DayOfWeek != DayOfWeek.Sunday && pracownik[date].Etat.Kalendarz.Features.GetBool("NadgodzinyBezDoplaty"))
{
foreach (var strefa in dzienPracy.Strefy.Where(x => definicje.Contains(x.Definicja.Kod)))
{
time += strefa.Czas;

}
}
}
return time;
}

/// <summary>
/// Adds worked, absence and NDO-group time for each date, then subtracts the period's plan norm. A
/// date with no work day counts its whole planned time. Example: 20 planned days of 8 h each, all
/// worked, plus 1 h of NDO on two of them, gives 162 h − 160 h = 2 h.
/// </summary>
public static Time OdchyłkiDoNadgodzin(FromTo okres, Pracownik pracownik)
{
Time time = Time.Zero;
var kalk = pracownik.Czasy.KalkPlanu;
kalk.LoadOkres(okres);

foreach (Date date in okres)
{
var dzienPlanu = kalk[date];
var dzienPracy = pracownik.DniPracy[date];
if (dzienPracy is null)
{
time = time + dzienPlanu.Czas;
continue;
}
// Whole-day absences add the planned time for the date, and partial absences add their own length.
foreach (Nieobecnosc nieobecnosc in pracownik.Czasy.KalkPracy.Nieobecnosci(new FromTo(date, date), true))
{
if (nieobecnosc.Całodzienna())
{
time = time + dzienPlanu.Czas;
}
else
{
time = time + nieobecnosc.Czas;
}
}
time = time + dzienPracy.Czas;
time = time + GetNdoAllDayTime(dzienPracy, pracownik.Session);
}
var norma = kalk.Norma(okres);
return time - norma.Czas;
}


/// <summary>
/// Picks the addition with code kodDodatku whose history period at okres.To contains okres. Its
/// base at okres.From is divided by the month's norm hours times the working-time fraction. If
/// several additions match, the last one is used; if none match, the result is zero.
/// </summary>
public static DoubleCy GetDodatkiWartosc(Pracownik pracownik, string kodDodatku, FromTo okres)
{
var listaDodatkow = pracownik.Dodatki.Cast<Dodatek>().ToArray();
double wartosc = 0;
var norma = KalkulatorKodeksowy.Norma(okres.ToYearMonth());
if (norma.Czas == Time.Zero)
return DoubleCy.Zero;
foreach (var dodatek in listaDodatkow)
{
if (dodatek.Historia[okres.To].Okres.Contains(okres) && dodatek.Historia[okres.To].Element.Kod == kodDodatku)
{
wartosc = double.Parse(dodatek.Historia[okres.From].Podstawa.Value.ToString(CultureInfo.CurrentCulture))/ ((norma.Czas).TotalHours *((double)pracownik[okres.To].Etat.Wymiar));
}
}
return new DoubleCy( wartosc);
}

}
}
