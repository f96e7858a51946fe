/*
 * Fills a payroll component with the total ZWP zone time in its period and a base for that time.
 * Both methods share the lookup and the summing; one takes the base from Tools.Podstawa, the other
 * from WynagrodzenieFunkcja.DodatekFunkcyjnyKwotaDopodstawy. Without a ZWP definition the
 * component is left unchanged.
 */
using Soneta.Business;
using Soneta.Kalend;
using Soneta.Place;
using Soneta.Types;
using System.Linq;

namespace dorbenor.place.Norlador
{
public class Wynagrodzenie
{
public static void PotracenieWyjsciePrywatne(ref WypSkladnik skladnik, WypElementDodatekAutomatyczny element)
{

KalendModule kalendModule = KalendModule.GetInstance(element.Session);
DefinicjaStrefy defStrefyWyjsciePrywatne =
kalendModule.DefinicjeStref.WgKodu["ZWP"].FirstOrDefault();
if (defStrefyWyjsciePrywatne == null)
{
return;
}
// Keeps only days with a ZWP zone; the inner loop then adds every ZWP zone on each of those days.
var results = element.Pracownik.DniPracy[skladnik.Okres].Where(x => x.Strefy.Count(y => y.Definicja == defStrefyWyjsciePrywatne) > 0);
Time retVal = Time.Zero;

foreach (var result in results)
{
foreach (var r in result.Strefy)
{
if (r.Definicja == defStrefyWyjsciePrywatne)
{
retVal += r.Czas;
}
}
}

skladnik.Podstawa1 = Tools.Podstawa(element);
skladnik.Czas = retVal;
}

public static void PotracenieWyjsciePrywatneTransport(ref WypSkladnik skladnik, WypElementDodatekAutomatyczny element)
{

KalendModule kalendModule = KalendModule.GetInstance(element.Session);
DefinicjaStrefy defStrefyWyjsciePrywatne =
kalendModule.DefinicjeStref.WgKodu["ZWP"].FirstOrDefault();
if (defStrefyWyjsciePrywatne == null)
{
return;
}
var results = element.Pracownik.DniPracy[skladnik.Okres].Where(x => x.Strefy.Count(y => y.Definicja == defStrefyWyjsciePrywatne) > 0);
Time retVal = Time.Zero;

foreach (var result in results)
{
foreach (var r in result.Strefy)
{
if (r.Definicja == defStrefyWyjsciePrywatne)
{
retVal += r.Czas;
}
}
}

skladnik.Podstawa1 = WynagrodzenieFunkcja.DodatekFunkcyjnyKwotaDopodstawy(element.Pracownik,element.Okres);
skladnik.Czas = retVal;
}
}
}
