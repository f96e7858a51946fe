using System;

using Soneta.Types;

namespace dorbenor.place.Norlador.NadgodzinyOkres
{
    /// <summary>
    /// Struktura wyliczajaca i zwracające nadgodziny 50, 100, OT SW
    /// </summary>

    public struct ZestawienieNadgodzin
    {
        /// <summary>
        /// Neutral element for addition; it is a mutable static field, so assigning to it changes
        /// the zero for every caller.
        /// </summary>
        public static ZestawienieNadgodzin Zero = new ZestawienieNadgodzin(Time.Zero, Time.Zero, Time.Zero, Time.Zero, false);

        internal Time n50;
        internal Time n100;
        internal Time nSW;
        internal Time n100Doba;
        internal bool swSob; //czy SW dotyczy soboty pracującej na POS

        private ZestawienieNadgodzin(Time n50, Time n100, Time nSW, Time n100Doba, bool swSob)
        {
            this.n50 = n50;
            this.n100 = n100;
            this.nSW = nSW;
            this.n100Doba = n100Doba;
            this.swSob = swSob;
        }

        public bool SwSob//czy SW dotyczy soboty pracującej na POS.
        {
            get
            {
                return swSob;
            }
        }

        /// <summary>
        /// Nadgodziny 50%
        /// </summary>
        public Time N50
        {
            get
            {
                return n50;
            }
        }

        /// <summary>
        /// Nadgodziny 100%
        /// </summary>
        public Time N100
        {
            get
            {
                return n100;
            }
        }

        /// <summary>
        /// Nadgodziny SW
        /// </summary>
        public Time NSW
        {
            get
            {
                return nSW;
            }
        }

        /// <summary>
        /// Nadgodziny 100% -  dobowe
        /// </summary>
        public Time N100Doba
        {
            get
            {
                return n100Doba;
            }
        }


        /// <summary>
        /// Nadgodziny 100% -  okresowe
        /// </summary>
        public Time N100Okres
        {
            get
            {
                // Periodic 100% overtime is the remainder of all 100% hours after the daily ones,
                // so n100Doba must not exceed n100.
                return N100 - N100Doba;
            }
        }

        /// <summary>
        /// Suma godzin nadliczbowych
        /// </summary>
        public Time Razem
        {
            get
            {
                // The total leaves out n100Doba on its own, since those hours are already part of
                // N100.
                return N50 + N100 + NSW;
            }
        }

        /// <summary>
        /// Dodanie dwóch zestawień nadgodzin
        /// </summary>
        /// <param name="a">Pierwsze zestawienie</param>
        /// <param name="b">Drugie zestawienie</param>
        /// <returns></returns>
        public static ZestawienieNadgodzin operator +(ZestawienieNadgodzin a, ZestawienieNadgodzin b)
        {
            // The flag is taken from the second operand alone, not combined from the two.
            return new ZestawienieNadgodzin(a.n50 + b.n50, a.n100 + b.n100, a.nSW + b.nSW, a.n100Doba + b.n100Doba, b.swSob);
        }

        /// <summary>
        /// Wynik kalkulatora nadgodzin hosta jako zestawienie dodatku
        /// </summary>
        public static implicit operator ZestawienieNadgodzin(Soneta.Kalend.WynikNadgodzin w)
        {
            return new ZestawienieNadgodzin(w.N50, w.N100, w.NSW, w.N100Doba, w.SwSob);
        }

        public static ZestawienieNadgodzin operator -(ZestawienieNadgodzin a, ZestawienieNadgodzin b)
        {
            return new ZestawienieNadgodzin(a.n50 - b.n50, a.n100 - b.n100, a.nSW - b.nSW, a.n100Doba - b.n100Doba, b.swSob);
        }

        public override string ToString()
        {
            return String.Format("50%: {0}, 100%: {1} (dobowe: {3}, okresowe: {4}), SW: {2}", N50, N100, NSW, N100Doba, N100Okres);
        }
    }
}
