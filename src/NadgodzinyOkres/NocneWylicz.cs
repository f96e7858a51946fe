/*
 * Sums an employee's night hours over a date range, one day at a time, using the calendar in force
 * on the range's last day. Nocne takes each day's value in the night zone. When that value is
 * empty and the calendar settles night hours, it rebuilds the value: it intersects selected zones
 * with the calendar's night window, caps the result at the calendar limit, and subtracts the hours
 * of one shift zone kind. NocneNadgodziny intersects only one work-day zone kind with the same
 * window and the same cap. Both write each positive day to Log.
 */
using System;
using System.Diagnostics;
using Soneta.Business;
using Soneta.Kadry;
using Soneta.Kalend;
using Soneta.Types;
using Soneta.Tools;
using System.Linq;
using Soneta.KadryPlace;

namespace dorbenor.place.Norlador.NadgodzinyOkres
{
    public class NocneWylicz
	{

        #region nadgdozny nocne wylicz
        /// <summary>
        /// Builds the night window from the calendar's Nocne.Od and Nocne.Do, keeping the original
        /// span and adding shifted copies so the window also matches hours on the neighbouring
        /// date. If the start is at or past Midnight, a copy is moved back by Midnight. If only the
        /// end crosses Midnight, the part after it is added from Zero, and so is a copy of the
        /// pre-midnight part starting at Midnight+From. Otherwise a copy shifted forward by
        /// Midnight is added. Equal start and end give Empty.
        /// </summary>
        static FromTimes NocOkres(PracHistoria ph)
		{
			Time tStart = ph.Etat.Kalendarz.Nocne.Od;
			Time tEnd = ph.Etat.Kalendarz.Nocne.Do;
			if (tStart == tEnd) return FromTimes.Empty;

			FromTime ft = new FromTime(tStart, tEnd - tStart);
			var result = FromTimes.New(ft);
			if (ft.From >= Time.Midnight) // okres nocny w 100% następnego dnia
				return result.Add(new FromTime(ft.From - Time.Midnight, ft.Time));
			else if (ft.To >= Time.Midnight) // okres nocny przekrcza północ
				return result.Add(new FromTime(Time.Zero, ft.To - Time.Midnight)).Add(new FromTime(Time.Midnight + ft.From, Time.Midnight - ft.From));
			else // okres nocny dotyczy tylko bieżącej daty
				return result.Add(new FromTime(ft.From + Time.Midnight, ft.Time));
		}

		/// <summary>
		/// Builds the same night window as NocOkres; NocneNadgodziny uses it for its intersections.
		/// </summary>
		static FromTimes NocOkresNadgodziny(PracHistoria ph)
		{
			Time tStart = ph.Etat.Kalendarz.Nocne.Od;
			Time tEnd = ph.Etat.Kalendarz.Nocne.Do;
			if (tStart == tEnd) return FromTimes.Empty;

			FromTime ft = new FromTime(tStart, tEnd - tStart);
			var result = FromTimes.New(ft);
			if (ft.From >= Time.Midnight) // okres nocny w 100% następnego dnia
				return result.Add(new FromTime(ft.From - Time.Midnight, ft.Time));
			else if (ft.To >= Time.Midnight) // okres nocny przekrcza północ
				return result.Add(new FromTime(Time.Zero, ft.To - Time.Midnight)).Add(new FromTime(Time.Midnight + ft.From, Time.Midnight - ft.From));
			else // okres nocny dotyczy tylko bieżącej daty
				return result.Add(new FromTime(ft.From + Time.Midnight, ft.Time));
		}

		/// <summary>
		/// Reads the night zone definition and the logging flag from the calendar module config. An
		/// empty window sets the limit to zero, so every capped day then counts nothing.
		/// </summary>
		static void InitNocne(PracHistoria ph, out DefinicjaStrefy nocne, out Time nocLimit, out FromTimes nocOkres, out bool fullLog, KalkulatorPracy kal)
		{
			KalendModule mod = KalendModule.GetInstance(ph.Pracownik);
			nocne = mod.DefinicjeStref[DefinicjaStrefy.Nocne];
			nocLimit = ph.Etat.Kalendarz.Nocne.Limit;
			fullLog = mod.Config.Nocne.Log;
			nocOkres = NocOkres(ph);
			if (nocOkres == FromTimes.Empty)
				nocLimit = Time.Zero;
		}

		static void InitNocneNadgodziny(PracHistoria ph, out Time nocLimit, out FromTimes nocOkres)
		{
			nocLimit = ph.Etat.Kalendarz.Nocne.Limit;
			nocOkres = NocOkresNadgodziny(ph);
			if (nocOkres == FromTimes.Empty)
				nocLimit = Time.Zero;
		}

		/// <summary>
		/// A null condition lets every day pass; otherwise the days are filtered by Bool.Evaluate.
		/// </summary>
		static bool Filter(Dzien d, Bool.Item[] condition)
		{
			return condition == null || Bool.Evaluate(d, condition);
		}

		/// <summary>
		/// Wyliczenie nadgodzin nocnych
		/// </summary>
		/// <param name="okres">okres nadgodzin</param>
		/// <param name="prac">pracownik</param>
		/// <returns></returns>
		public static Time Nocne(FromTo okres, Pracownik prac)
		{

			KalkulatorPracy kal = new KalkulatorPracy(prac);
			Bool.Item[] condition = Array.Empty<Bool.Item>();
            KadryModule mod = KadryModule.GetInstance(prac.Session);
            // Zone definitions are looked up by fixed identifiers. The variable names show their
            // role in the fallback calculation below.
            DefinicjaStrefy definicjaStrefyN = mod.Kalend.DefinicjeStref[new Guid("7b927891-b723-4994-af8f-169ca027be91")];
            DefinicjaStrefy zmianowePola = mod.Kalend.DefinicjeStref[new Guid("81de4fad-384f-411f-a4ba-d495fe1d5f56")];
            DefinicjaStrefy nocneZmianowePola = mod.Kalend.DefinicjeStref[new Guid("5e0c702b-e739-42eb-baf1-05b1848e61ab")];
            DefinicjaStrefy definicjaStrefyNw = mod.Kalend.DefinicjeStref[new Guid("0ee8a3ca-46a3-4e9d-b6c2-fde35ce9b2cf")];
            DefinicjaStrefy strefyLb = mod.Kalend.DefinicjeStref[new Guid("a6293fef-849a-4ed5-9f07-11a01bdc6bcc")];

            // An empty range is rejected, not treated as zero hours.
            if (okres == FromTo.Empty)
				throw new ArgumentException();

            // The history entry at the end of the range supplies the calendar, including its
            // Rozliczaj flag, for every day in the loop.
            var dh = prac.Historia[okres.To];

			Kalendarz cl = dh.Etat.Kalendarz;
			// trzeba koniecznie, inaczej nie widzi pierwszych empty dni, potrzebnych do policzenia nocnych
			kal.LoadOkres(okres);

			DefinicjaStrefy nocne;
			Time nocLimit;
			FromTimes nocOkres;
			bool fullLog;
			InitNocne(dh, out nocne, out nocLimit, out nocOkres, out fullLog, kal);

			Time result = Time.Zero;
			for (Date d = okres.From; d <= okres.To; d += 1)
			{
				Dzien dzien = kal[d];
				kal.Test(dzien, okres); // niektóre dni są "empty" nie można przez nie przejść
				if (Filter(dzien, condition))
				{
					Time r;
					Time rO = Time.Zero;
					ZestawieniePracy zp = dzien.Tag as ZestawieniePracy;
					if (zp != null)
					{
						r = dzien[nocne];
						// A work summary covers several days, so the loop skips to its last day;
						// the loop's own increment then moves to the day after it.
						d = zp.Okres.To; // pętla przejdzie do następnego dnia po zestawieniu
					}
					else r = dzien[nocne];

                    // Falls back to computing from zones only when the day has no night-zone value
                    // and the calendar is set to settle night hours.
                    if (r == Time.Empty && cl.Nocne.Rozliczaj)
                    {

						// Days covered by a work summary count zero here.
						if(dzien.Tag is ZestawieniePracy)
						{
							r=Time.Zero;
						}
						else
						{
							FromTimes fts = FromTimes.Empty;
							FromTimes ftsO = FromTimes.Empty;
							// Collects the intervals of zones that are counted in time, leaving
							// out the definicjaStrefyN and strefyLb zones.
							foreach (Dzien.Strefa s in dzien)
							{
								if (s.Definicja.Wchodzi && s.Definicja != definicjaStrefyN && s.Definicja != strefyLb)
									fts = fts.Add((FromTime)s);
							}
							// Adds the work-day zones. nocneZmianowePola intervals go into ftsO,
							// which is subtracted later. zmianowePola and definicjaStrefyNw
							// intervals go into fts. The first two take their start from the
							// OdGodziny feature, the last from the zone's own OdGodziny.
							DzienPracy dp = prac.DniPracy[d];
							if (dp != null)
							{
								foreach (StrefaPracy p in dp.Strefy)
								{
									if (p.Definicja == nocneZmianowePola)
									{
										ftsO = ftsO.Add(new FromTime(p.Features.GetTime("OdGodziny"), p.Czas));
									}
									if (p.Definicja == zmianowePola)
									{
										fts = fts.Add(new FromTime(p.Features.GetTime("OdGodziny"), p.Czas));
									}
									if (p.Definicja == definicjaStrefyNw)
									{
										fts = fts.Add(new FromTime(p.OdGodziny, p.Czas));
									}
								}

								var strefaLb = dp.Strefy.FirstOrDefault(x => x.Definicja == strefyLb);
								// When the whole day's time equals ftsO and a strefyLb zone
								// exists, ftsO is extended from its end by that zone's time,
								// unless it already ends where fts ends.
								if (dp.Czas == ftsO.Time && strefaLb!=null && ftsO.To != fts.To)
								{
									ftsO = ftsO.Add(new FromTime(ftsO.To, strefaLb.Czas));
								}
							}
							
							// Each set is intersected with the night window and capped separately.
							// For example, fts of 20:00–24:00 against a 22:00–30:00 window gives
							// 2h.
							r = fts.Intersection(nocOkres).Time;
							rO = ftsO.Intersection(nocOkres).Time;
							r = r <= nocLimit ? r : nocLimit;
							rO = rO <= nocLimit ? rO : nocLimit;
						}
                    }
					result += r;
					result -= rO;

					// An Empty r is logged as zero, so only days with positive net night time are
					// logged.
					Time r2 = r == Time.Empty ? Time.Zero : r - rO;
					if (r2 > Time.Zero)
						Log(d, r2);
				}
			}

			return result;
		}

        /// <summary>
        /// Counts only the work-day zones of one fixed definition, starting each interval at its
        /// Praca.OdGodziny. There is no empty-value check and nothing is subtracted.
        /// </summary>
        public static Time NocneNadgodziny(FromTo okres, Pracownik prac)
        {

            KalkulatorPracy kal = new KalkulatorPracy(prac);
            Bool.Item[] condition = Array.Empty<Bool.Item>();
            DefinicjaStrefy definicjaStrefyNdPracNocne = KadryModule.GetInstance(prac.Session).Kalend.DefinicjeStref[new Guid("beb9edf2-2524-4e73-bbc5-8b36fbee0b03")];

            if (okres == FromTo.Empty)
                throw new ArgumentException();

            var dh = prac.Historia[okres.To];

            // trzeba koniecznie, inaczej nie widzi pierwszych empty dni, potrzebnych do policzenia nocnych
            kal.LoadOkres(okres);

            Time nocLimit;
            FromTimes nocOkres;
            InitNocneNadgodziny(dh, out nocLimit, out nocOkres);

            Time result = Time.Zero;
            for (Date d = okres.From; d <= okres.To; d += 1)
            {
                Dzien dzien = kal[d];
                kal.Test(dzien, okres); // niektóre dni są "empty" nie można przez nie przejść
                if (Filter(dzien, condition))
                {
                    FromTimes fts = FromTimes.Empty;
                    DzienPracy dp = prac.DniPracy[d];
                    if (dp != null)
                    {
                        foreach (StrefaPracy p in dp.Strefy)
                        {
                            if (p.Definicja == definicjaStrefyNdPracNocne)
                            {
                                fts = fts.Add(new FromTime(p.Praca.OdGodziny, p.Czas));
                            }
                        }

                    }
                    // Each day is capped separately, so the limit applies per day and not to the
                    // whole range.
                    Time r = fts.Intersection(nocOkres).Time;
                    r = r <= nocLimit ? r : nocLimit;

                    result += r;

                    if (r > Time.Zero)
                        Log(d, r);
                }
            }

            return result;
        }

        #endregion

        /// <summary>
        /// Log do przeglądarki informacji nt. naliczonych nadgodzin nocnych
        /// </summary>
        /// <param name="data"></param>
        /// <param name="czasNocne"></param>
        public static void Log(Date data, Time czasNocne)
		{
			// Writes to Trace under the category "Naliczenie nocne", so the line is seen only by
			// registered trace listeners.
			Trace.WriteLine($"Dzień - {data}, Czas Nocne: {czasNocne}", "Naliczenie nocne");
		}
	}
}
