// Stand-in for the Crosstales bad-word filter (Crosstales.BWF): a short list of words, found or masked
// in any case.
using System.Linq;
using System.Text.RegularExpressions;
using Crosstales.BWF.Model;

namespace Crosstales.BWF.Data {

	public static class BadWords {
		public static readonly string[] words = { "idiot", "stupid", "damn", "loser" };
	}
}

namespace Crosstales.BWF.Model {

	public enum ManagerMask { None, BadWord }
}

namespace Crosstales.BWF.Manager {

	public static class BadWordManager {
		public static bool Contains (string text) => Data.BadWords.words.Any (w => Regex.IsMatch (text, Regex.Escape (w), RegexOptions.IgnoreCase));
	}
}

namespace Crosstales.BWF {

	public static class BWFManager {
		// Each listed word becomes as many '*'.
		public static string ReplaceAll (string text, ManagerMask mask) {
			if (mask != ManagerMask.BadWord)
				return text;
			foreach (string w in Data.BadWords.words)
				text = Regex.Replace (text, Regex.Escape (w), m => new string ('*', m.Length), RegexOptions.IgnoreCase);
			return text;
		}
	}
}
