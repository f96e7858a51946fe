using Soneta.Types;
using Xunit;
using static dorbenor.place.Norlador.Tests.Dane;

namespace dorbenor.place.Norlador.Tests
{
    public class WynagrodzenieTests
    {
        [Fact]
        public void Dyzur_DniPracyPo200_DzienWolny400()
        {
            var dane = new Dane();
            var duty = dane.Strefa("Duty", "DY", false);
            // 3 i 4 marca to dni pracy, 8 marca sobota: 2 × 200 + 400 = 800, 3 dni
            dane.Plan(3, S(duty, 16, 8));
            dane.Plan(4, S(duty, 16, 8));
            dane.Plan(5, S(dane.Praca, 8, 8));
            dane.Plan(8, S(duty, 8, 12));
            var skladnik = dane.Skladnik();

            WynagrodzenieDyzur.WyliczWynagrodzenieDyzur(ref skladnik, dane.Element());

            Assert.Equal(800.0, skladnik.Podstawa1.Value);
            Assert.Equal(3, skladnik.Ilosc);
        }

        [Fact]
        public void Dyzur_BezDefinicjiDuty_SkladnikBezZmian()
        {
            var dane = new Dane();
            dane.Plan(3, S(dane.Strefa("Dyżur", "DY", false), 16, 8));
            var skladnik = dane.Skladnik();
            skladnik.Podstawa1 = new DoubleCy(123.0);

            WynagrodzenieDyzur.WyliczWynagrodzenieDyzur(ref skladnik, dane.Element());

            Assert.Equal(123.0, skladnik.Podstawa1.Value);
            Assert.Equal(0, skladnik.Ilosc);
        }
    }
}
