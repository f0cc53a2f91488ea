/*
 * Tests check the worker's progress reports. One test scans the printed lines of a child-process
 * run, and another checks that zero steps report nothing.
 */
using System.Threading.Tasks;
using ProgressExamples;
using Xunit;

namespace Examples.Tests
{
	public class ProgressExamplesTests
	{
		[Fact]
		public void Main_RaportujeWeWszystkichSekcjach()
		{
			string[] linie = Uruchomienie.Uruchom(typeof(Worker));

			for (int i = 1; i <= 10; i++)
			{
				Assert.Contains($"Pracownik Anatol wypracował już {i}", linie);
				Assert.Contains($"Pracownik Wiesław wypracował już {i}", linie);
			}
			// The last report may come after the process has ended, so only 1..9 must be there.
			for (int i = 1; i <= 9; i++)
			{
				Assert.Contains($"Mariolka raportuje: Pracownik Mariolka raportuje {i} element", linie);
			}
		}

		[Fact]
		public async Task PracaAsync_ZeroKrokow_NicNieRaportujeIKonczySie()
		{
			var kroki = new Kroki();
			// With zero steps, Kroki must end up empty.
			Task zadanie = new Worker("Anatol").PracaAsync(0, kroki);

			await zadanie;
			Assert.Empty(kroki);
		}
	}
}
