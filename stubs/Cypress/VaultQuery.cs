// Stand-in for the DocuVault imaging server's query engine: evaluates the query expressions the calling code
// writes over the documents of a VaultStore.
//
//   expression := term { OR term }            term := factor { AND factor }   (AND binds tighter)
//   factor     := "(" expression ")" | "[" index name "]" operator operand
//   operator   := = | != | > | < | >= | <=
//   operand    := "text" (a doubled quote is a quote) | number | true | false
//               | tstamp(y, m, d [, h [, mi [, s]]])   the whole day/hour/minute/second it names
//               | range_incl(a, b)                    from a to b, both ends included
//               | all_word("w1 w2")                   every word appears in the index's values
//   Built-in indexes: [Document Creation Time], [Document Creator], [Document Logical Page Count],
//   [word] (the words of all the document's text values and its title).
//   An index with several values matches when any value does; != is the negation of =.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml;

namespace Cypress
{
	internal sealed class VaultQuery
	{
		readonly string _text;
		int _pos;
		readonly Node _root;

		public VaultQuery(string expression)
		{
			_text = expression ?? "";
			_root = ParseOr();
			SkipBlanks();
			if (_pos < _text.Length)
				throw Syntax("unexpected '{0}'", _text.Substring(_pos));
		}

		/// <summary>Ids of the documents that match, ascending.</summary>
		public List<int> Run(XmlDocument items, DateTime fileTime, bool showExpired)
		{
			List<int> hits = new List<int>();
			double now = DateTime.Now.ToOADate();
			foreach (XmlElement doc in items.DocumentElement.SelectNodes(VaultStore.DocumentKind))
			{
				Item item = new Item(doc, fileTime);
				if (!showExpired)
				{
					bool expired = false;
					foreach (object v in item.Values("ExpirationTime"))
						if (v is double && (double)v < now)
							expired = true;
					if (expired)
						continue;
				}
				if (_root.Eval(item))
					hits.Add(VaultStore.Id(doc));
			}
			hits.Sort();
			return hits;
		}

		#region Items

		sealed class Item
		{
			readonly XmlElement _doc;
			readonly DateTime _fileTime;
			public Item(XmlElement doc, DateTime fileTime) { _doc = doc; _fileTime = fileTime; }

			public List<object> Values(string index)
			{
				List<object> values = new List<object>();
				switch (index.ToLowerInvariant())
				{
					case "document creation time":
						values.Add(VaultStore.Created(_doc, _fileTime).ToOADate());
						return values;
					case "document creator":
						values.Add(_doc.GetAttribute("creator"));
						return values;
					case "document logical page count":
						values.Add((double)VaultStore.Pages(_doc));
						return values;
					case "word":
						values.Add(_doc.GetAttribute("title"));
						foreach (KeyValuePair<string, object> pair in VaultStore.Indexes(_doc))
							if (pair.Value is string)
								values.Add(pair.Value);
						return values;
				}
				foreach (KeyValuePair<string, object> pair in VaultStore.Indexes(_doc))
					if (string.Equals(pair.Key, index, StringComparison.OrdinalIgnoreCase))
						values.Add(pair.Value);
				return values;
			}
		}

		#endregion

		#region Expression tree

		abstract class Node
		{
			public abstract bool Eval(Item item);
		}

		sealed class Join : Node
		{
			public Node Left, Right;
			public bool IsOr;
			public override bool Eval(Item item)
			{
				return IsOr ? (Left.Eval(item) || Right.Eval(item)) : (Left.Eval(item) && Right.Eval(item));
			}
		}

		/// <summary>A number span [Low, High] (High excluded when !HighIncluded), a text, or a word list.</summary>
		sealed class Operand
		{
			public double Low, High;
			public bool HighIncluded = true;
			public string Text, TextHigh;
			public bool IsNumber;
			public string[] Words;
		}

		sealed class Condition : Node
		{
			public string Index, Op;
			public Operand Value;

			public override bool Eval(Item item)
			{
				if (Op == "!=")
					return !Any(item, "=");
				return Any(item, Op);
			}

			bool Any(Item item, string op)
			{
				List<object> values = item.Values(Index);
				if (Value.Words != null)
				{
					List<string> have = new List<string>();
					foreach (object v in values)
						have.AddRange(SplitWords(Convert.ToString(v, CultureInfo.InvariantCulture)));
					foreach (string w in Value.Words)
						if (!have.Exists(h => string.Equals(h, w, StringComparison.OrdinalIgnoreCase)))
							return false;
					return Value.Words.Length > 0;
				}
				foreach (object v in values)
					if (Matches(v, op))
						return true;
				return false;
			}

			bool Matches(object v, string op)
			{
				double d;
				if (Value.IsNumber)
				{
					if (v is double)
						d = (double)v;
					else if (!double.TryParse(Convert.ToString(v, CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture, out d))
						return false;
					bool belowHigh = Value.HighIncluded ? d <= Value.High : d < Value.High;
					switch (op)
					{
						case "=": return d >= Value.Low && belowHigh;
						case ">": return !belowHigh;
						case ">=": return d >= Value.Low;
						case "<": return d < Value.Low;
						case "<=": return belowHigh;
					}
					return false;
				}
				if (v is double && double.TryParse(Value.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
				{
					Operand number = new Operand { IsNumber = true, Low = d, High = d };
					return new Condition { Index = Index, Op = op, Value = number }.Matches(v, op);
				}
				string s = Convert.ToString(v, CultureInfo.InvariantCulture);
				int low = string.Compare(s, Value.Text, StringComparison.OrdinalIgnoreCase);
				int high = string.Compare(s, Value.TextHigh ?? Value.Text, StringComparison.OrdinalIgnoreCase);
				switch (op)
				{
					case "=": return low >= 0 && high <= 0;
					case ">": return high > 0;
					case ">=": return low >= 0;
					case "<": return low < 0;
					case "<=": return high <= 0;
				}
				return false;
			}
		}

		static IEnumerable<string> SplitWords(string s)
		{
			StringBuilder word = new StringBuilder();
			foreach (char c in s + " ")
			{
				if (char.IsLetterOrDigit(c))
					word.Append(c);
				else if (word.Length > 0)
				{
					yield return word.ToString();
					word.Length = 0;
				}
			}
		}

		#endregion

		#region Parser

		Node ParseOr()
		{
			Node left = ParseAnd();
			while (Keyword("OR"))
				left = new Join { Left = left, Right = ParseAnd(), IsOr = true };
			return left;
		}

		Node ParseAnd()
		{
			Node left = ParseFactor();
			while (Keyword("AND"))
				left = new Join { Left = left, Right = ParseFactor() };
			return left;
		}

		Node ParseFactor()
		{
			SkipBlanks();
			if (Accept("("))
			{
				Node inner = ParseOr();
				Expect(")");
				return inner;
			}
			Expect("[");
			int close = _text.IndexOf(']', _pos);
			if (close < 0)
				throw Syntax("missing ']'");
			string index = _text.Substring(_pos, close - _pos).Trim();
			_pos = close + 1;
			SkipBlanks();
			string op = null;
			foreach (string candidate in new string[] { "!=", ">=", "<=", "=", ">", "<" })
				if (Accept(candidate))
				{
					op = candidate;
					break;
				}
			if (op == null)
				throw Syntax("an operator is missing after [{0}]", index);
			return new Condition { Index = index, Op = op, Value = ParseOperand(true) };
		}

		Operand ParseOperand(bool allowFunctions)
		{
			SkipBlanks();
			if (_pos < _text.Length && _text[_pos] == '"')
				return new Operand { Text = ParseString() };
			string word = ParseWord();
			if (word.Length == 0)
				throw Syntax("a value is missing at '{0}'", _text.Substring(_pos));
			string lower = word.ToLowerInvariant();
			double d;
			if (lower == "true" || lower == "false")
				return new Operand { IsNumber = true, Low = lower == "true" ? 1 : 0, High = lower == "true" ? 1 : 0 };
			if (double.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
				return new Operand { IsNumber = true, Low = d, High = d };
			if (lower == "tstamp")
				return ParseTimeStamp();
			if (allowFunctions && lower == "range_incl")
			{
				Expect("(");
				Operand from = ParseOperand(false);
				Expect(",");
				Operand to = ParseOperand(false);
				Expect(")");
				if (from.IsNumber != to.IsNumber || from.Words != null || to.Words != null)
					throw Syntax("range_incl takes two numbers or two texts");
				return new Operand { IsNumber = from.IsNumber, Low = from.Low, High = to.High, HighIncluded = to.HighIncluded, Text = from.Text, TextHigh = to.TextHigh ?? to.Text };
			}
			if (allowFunctions && lower == "all_word")
			{
				Expect("(");
				Operand words = ParseOperand(false);
				Expect(")");
				return new Operand { Words = new List<string>(SplitWords(words.IsNumber ? words.Low.ToString(CultureInfo.InvariantCulture) : words.Text)).ToArray() };
			}
			throw Syntax("unknown value '{0}'", word);
		}

		Operand ParseTimeStamp()
		{
			Expect("(");
			List<int> parts = new List<int>();
			do
			{
				double d;
				if (!double.TryParse(ParseWord(), NumberStyles.Integer, CultureInfo.InvariantCulture, out d))
					throw Syntax("tstamp takes whole numbers");
				parts.Add((int)d);
			}
			while (Accept(","));
			Expect(")");
			if (parts.Count < 3 || parts.Count > 6)
				throw Syntax("tstamp takes year, month, day and optionally hour, minute, second");
			DateTime start = new DateTime(parts[0], parts[1], parts[2],
				parts.Count > 3 ? parts[3] : 0, parts.Count > 4 ? parts[4] : 0, parts.Count > 5 ? parts[5] : 0);
			DateTime end = parts.Count == 3 ? start.AddDays(1) : parts.Count == 4 ? start.AddHours(1)
				: parts.Count == 5 ? start.AddMinutes(1) : start.AddSeconds(1);
			// no document is older than the first OLE date: a time before it is clamped to it, so such a range matches nothing
			DateTime first = new DateTime(100, 1, 1);
			return new Operand { IsNumber = true, Low = (start < first ? first : start).ToOADate(), High = (end < first ? first : end).ToOADate(), HighIncluded = false };
		}

		string ParseString()
		{
			StringBuilder sb = new StringBuilder();
			_pos++;
			while (true)
			{
				if (_pos >= _text.Length)
					throw Syntax("a text value is not closed");
				char c = _text[_pos++];
				if (c == '"')
				{
					if (_pos < _text.Length && _text[_pos] == '"')
					{
						sb.Append('"');
						_pos++;
						continue;
					}
					return sb.ToString();
				}
				if ((c == '\u201C' || c == '\u201D') && _pos < _text.Length && _text[_pos] == c)
					_pos++;
				sb.Append(c);
			}
		}

		string ParseWord()
		{
			SkipBlanks();
			int start = _pos;
			while (_pos < _text.Length && (char.IsLetterOrDigit(_text[_pos]) || "_.-+".IndexOf(_text[_pos]) >= 0))
				_pos++;
			return _text.Substring(start, _pos - start);
		}

		bool Keyword(string word)
		{
			SkipBlanks();
			if (string.Compare(_text, _pos, word, 0, word.Length, StringComparison.OrdinalIgnoreCase) == 0
				&& (_pos + word.Length == _text.Length || !char.IsLetterOrDigit(_text[_pos + word.Length])))
			{
				_pos += word.Length;
				return true;
			}
			return false;
		}

		bool Accept(string token)
		{
			SkipBlanks();
			if (string.CompareOrdinal(_text, _pos, token, 0, token.Length) == 0)
			{
				_pos += token.Length;
				return true;
			}
			return false;
		}

		void Expect(string token)
		{
			if (!Accept(token))
				throw Syntax("'{0}' expected at '{1}'", token, _text.Substring(Math.Min(_pos, _text.Length)));
		}

		void SkipBlanks()
		{
			while (_pos < _text.Length && char.IsWhiteSpace(_text[_pos]))
				_pos++;
		}

		Exception Syntax(string format, params object[] args)
		{
			return DvaErrors.Error(DvaErrors.QuerySyntax, "Query syntax error in '{0}': {1}.", _text, string.Format(format, args));
		}

		#endregion
	}
}
