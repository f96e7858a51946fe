/*
 * Returns the time a day spends in the Z zone. The value is nonzero only for work or free days
 * that also have time in the N or Nd zones.
 */
using System;
using Soneta.Business;
using Soneta.Kadry;
using Soneta.Kalend;
using Soneta.Place;
using Soneta.Types;

namespace dorbenor.place.Norlador.NadgodzinyOkres
{
    public class ToolsNdo
    {
        public static Time GetNdoTime(Dzien dzien, Session ses)
        {
            KadryModule mod = KadryModule.GetInstance(ses);

            DefinicjaStrefy definicjaStrefyZ = mod.Kalend.DefinicjeStref[new Guid("ae4b717f-2946-445b-8dba-31735d6fce68")];
            DefinicjaStrefy definicjaStrefyN = mod.Kalend.DefinicjeStref[new Guid("beb9edf2-2524-4e73-bbc5-8b36fbee0b03")];
            DefinicjaStrefy definicjaStrefyNd = mod.Kalend.DefinicjeStref[new Guid("00000000-0006-0001-0001-000000000000")];
            Time zPracaTime = Time.Zero;
            Time nPracaTime = Time.Zero;

            // Days of any other type skip the loop, so both sums stay zero and the method returns
            // zero.
            if (dzien.Definicja.Typ == TypDnia.Pracy || dzien.Definicja.Typ == TypDnia.Wolny)
            {
                foreach (Dzien.Strefa strefa in dzien)
                {
                    if (strefa.Definicja == definicjaStrefyZ)
                    {
                        zPracaTime += strefa.Czas;
                    }
                    if (strefa.Definicja == definicjaStrefyN)
                    {
                        nPracaTime += strefa.Czas;
                    }
                    if (strefa.Definicja == definicjaStrefyNd)
                    {
                        nPracaTime += strefa.Czas;
                    }
                }
            }

            // Requires time in both kinds of zone. For example, 3h of Z with no N or Nd gives
            // zero, and 3h of Z with 1h of Nd gives 3h.
            if (!(nPracaTime > Time.Zero && zPracaTime > Time.Zero)) return Time.Zero;
            return zPracaTime;
        }

        
    }
}
