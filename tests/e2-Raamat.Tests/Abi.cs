using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using e2_Raamat.tekst;

// Mono's Windows Forms crashed when test classes created forms at once.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace e2_Raamat.Tests
{
	/// <summary>
	/// Opens RaamAken as the program does and reaches its private parts by reflection.
	/// </summary>
	internal static class Abi
	{
		private const BindingFlags Kõik = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
		public static readonly string Näidis = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "naidis.e2r");

		public static RaamAken LooAken(){
			RaamAken cAken = new RaamAken();
			cAken.Show();
			Application.DoEvents();
			return cAken;
		}

		public static RaamAken AvaNäidis(){
			RaamAken cAken = LooAken();
			Kutsu(Ümbris(cAken), "AvaFail", Näidis);
			Application.DoEvents();
			return cAken;
		}

		public static TekstiboksÜmbris Ümbris(RaamAken cAken){
			return Väli<TekstiboksÜmbris>(cAken, "tekstiboksÜmbris");
		}

		public static T Väli<T>(object o, string strNimi){
			return (T)o.GetType().GetField(strNimi, Kõik).GetValue(o);
		}

		public static void SeaVäli(object o, string strNimi, object oVäärtus){
			o.GetType().GetField(strNimi, Kõik).SetValue(o, oVäärtus);
		}

		public static object Kutsu(object o, string strNimi, params object[] arrArg){
			MethodInfo cMeetod = o.GetType().GetMethods(Kõik).First(m => m.Name == strNimi && m.GetParameters().Length == arrArg.Length);
			try{
				return cMeetod.Invoke(o, arrArg);
			} catch(TargetInvocationException e){
				throw e.InnerException;
			}
		}

		public static void Klahv(TekstiboksÜmbris cÜmbris, Keys Klahv){
			Kutsu(cÜmbris, "OnKeyDown", new KeyEventArgs(Klahv));
		}

		/// <summary>
		/// Runs a and, while it waits on a form whose type is named strTüüp, hands that form to f.
		/// </summary>
		private static void Vormiga(string strTüüp, Action<Form> f, Action a){
			Timer cTaimer = new Timer();
			cTaimer.Interval = 50;
			cTaimer.Tick += (s, e) => {
				Form cVorm = Application.OpenForms.Cast<Form>().FirstOrDefault(v => v.GetType().Name == strTüüp);
				if(cVorm != null){
					cTaimer.Stop();
					f(cVorm);
				}
			};
			cTaimer.Start();
			a();
			cTaimer.Stop();
			cTaimer.Dispose();
		}

		/// <summary>
		/// Runs a, closes the message box it opens and returns the box's text, or null if none opened.
		/// </summary>
		public static string Teade(Action a){
			string strTeade = null;
			Vormiga("MessageBoxForm", f => {
				strTeade = Väli<string>(f, "msgbox_text");
				f.Close();
			}, a);
			return strTeade;
		}

		/// <summary>
		/// Runs a and picks strFail in the open file dialog that it shows.
		/// </summary>
		public static void ValiFail(string strFail, Action a){
			Vormiga("DialogForm", f => {
				FileDialog cDialoog = Väli<FileDialog>(f, "owner");
				((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", Kõik).GetValue(cDialoog)).Text = strFail;
				((Button)typeof(FileDialog).GetField("openSaveButton", Kõik).GetValue(cDialoog)).PerformClick();
			}, a);
		}

		public static (int nKursor, int nShift) Valik(TekstiboksÜmbris cÜmbris){
			return (Väli<int>(cÜmbris, "m_nKursor"), Väli<int>(cÜmbris, "m_nShiftKursor"));
		}

		public static (int nVeerg, int nRida) Olek(RaamAken cAken){
			Olekuriba cOlek = Väli<Olekuriba>(cAken, "olekuRiba");
			return (Väli<int>(cOlek, "m_nVeerg"), Väli<int>(cOlek, "m_nRida"));
		}

		public static List<RIDA> Read(TekstiboksÜmbris cÜmbris){
			return Väli<List<RIDA>>(cÜmbris, "m_arrRIDA");
		}
	}
}
