/*
 * Runs three demos in which a Worker busy-loops on a thread-pool task and reports each finished
 * step through IProgress: first a Progress<int> callback, then its ProgressChanged event, then
 * Progress<string> with full sentences. Main blocks on MainAsync, which awaits each job and waits
 * for Enter before starting the next.
 */
using System;
using System.Threading.Tasks;
using System.Threading;
using static System.Console;

namespace ProgressExamples
{

	class Program
	{
		static void Main(string[] args)
		{

		    // MainAsync runs on the thread pool, and GetResult blocks Main until it finishes, so
		    // the closing lines print only after all three demos.
		    Task.Run(async () =>
		     {
				WriteLine("W Main przed await");
				await MainAsync(args);
			    WriteLine("W Main po await");

		    }).GetAwaiter().GetResult(); 
			
			WriteLine("Tu możemy już kończyć");
			ReadLine();
			
		}


		public static async Task MainAsync(string[] args)

		{

			#region PIERWSZA częsc raportowania przy użyciu Progress<T> i typu int 
		
			WriteLine("\n--------------------metoda z raportowaniem postępu prac-------------------");


			// A Progress<T> created where there is no SynchronizationContext posts each report to
			// the thread pool, so report lines may appear out of order or after the worker's
			// finish message.
			Progress<int> postepPracAnatola = new Progress<int>((p) =>
			 {
				 WriteLine($"Pracownik Anatol wypracował już {p}");
			 });

			Worker pracownik1 = new Worker("Anatol");

			WriteLine("Zlecamy pracownikowi pracę asynchroniczną i każemy raportować");
			await pracownik1.PracaAsync(10, postepPracAnatola);
			WriteLine("Praca synchroniczna zlecona i wykonana");

			WriteLine("Aby kontynuować naciśnij ENTER");
			ReadLine();

			#endregion

			#region
			///DRUGA CZĘSĆ RAPORTOWANIA PRZY UŻYCIU EVENT

			WriteLine("\n--------------------metoda z raportowaniem postępu prac z eventem-------------");

			var postepPracWieslawa = new Progress<int>();
			// The parameterless constructor takes no callback, so reports reach the console only
			// through this handler.
			postepPracWieslawa.ProgressChanged += PostepPracWieslawa_ProgressChanged;


			Worker pracownik2 = new Worker("Wiesław");

			WriteLine("Zlecamy pracownikowi pracę asynchroniczną i każemy raportować");
			await pracownik2.PracaAsync(10, postepPracWieslawa);
			WriteLine("Praca synchroniczna zlecona i wykonana");

			WriteLine("Aby kontynuować naciśnij ENTER");
			ReadLine();
			#endregion

			#region
			///TRZECIA - JUZ ODBIEGAMY SZCZEGÓŁAMI(wprowadzając obiekt osobno) JAK LEPIEJ występują zawsze typy wartości OBIEKTU !!!!

			WriteLine("\n--------------------metoda z raportowaniem postępu prac zwracając string-------------");


			// Passing a Progress<string> selects the string overload of PracaAsync.
			Progress<string> postepPracMariolki = new Progress<string>((o) =>
			{
				WriteLine("Mariolka raportuje: " + o);
			});

			Worker pracownik3 = new Worker("Mariolka");

			WriteLine("Zlecamy pracownikowi pracę asynchroniczną i każemy raportować pełnym zdaniem");
			await pracownik3.PracaAsync(10, postepPracMariolki);
			WriteLine("Praca synchroniczna zlecona i wykonana");

			WriteLine("Aby kontynuować naciśnij ENTER");
			ReadLine();

			#endregion
		}

		//tutaj handler działa na every iteration 
		private static void PostepPracWieslawa_ProgressChanged(object sender, int e)
		{
			WriteLine($"Pracownik Wiesław wypracował już {e}");
		}
	}

	public class Worker
	{

		public string Name { get; }

		public Worker(string name)
		{
			this.Name = name;
		}

		public Task PracaAsync(int ile, IProgress<int> progres)
		{
			WriteLine("Pracownik " + this.Name + " zaczyna pracę....");
			// The task is created cold, and awaiting it would never complete without the Start
			// call below.
			var result = new Task(() =>
			{
				// With ile = 10 the loop reports 1 through 10; an ile of zero or less reports
				// nothing and only prints the finish line.
				for (int i = 1; i <= ile; i++)
				{
					Thread.SpinWait(100000000);

					// A null progress is allowed and only skips reporting.
					if (progres != null) progres.Report(i);
				}
				WriteLine("Pracownik " + this.Name + " zakończył pracę");

			});

			result.Start();
			return result;
		}

		public Task PracaAsync(int ile, IProgress<string> progres)
		{
			WriteLine("Pracownik " + this.Name + " zaczyna pracę....");
			var result = new Task(() =>
			{
				for (int i = 1; i <= ile; i++)
				{
					Thread.SpinWait(100000000);

					// Each step is reported as a sentence that embeds the step number instead of
					// the bare counter.
					if (progres != null) progres.Report($"Pracownik {this.Name} raportuje {i} element");
				}
				WriteLine("Pracownik " + this.Name + " zakończył pracę");

			});

			result.Start();
			return result;
		}
	}
}
