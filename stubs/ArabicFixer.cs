// A small working replacement for ArabicSupport's ArabicFixer (not its code): Arabic letters become their joined
// presentation forms (isolated, final, initial, medial; lam-alef ligatures), harakat are kept when showTashkeel is
// true, and each line is reversed for left-to-right display, harakat staying after their letters, with runs of Latin
// letters and digits kept in reading order.
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ArabicSupport
{
    public static class ArabicFixer
    {
        // How many presentation forms each letter from U+0621 to U+064A has; they follow one another from U+FE80.
        const string FormCounts = "122224242444442222444444440000004444444224";
        static readonly int[] firstForm = new int[FormCounts.Length];

        static ArabicFixer()
        {
            for (int i = 0, code = 0xFE80; i < FormCounts.Length; code += FormCounts[i] - '0', i++)
                firstForm[i] = code;
        }

        static int Forms(char c) => c == '\u0640' ? 4 : c >= '\u0621' && c <= '\u064A' ? FormCounts[c - 0x621] - '0' : 0;
        static bool IsHaraka(char c) => c >= '\u064B' && c <= '\u0652' || c == '\u0670';

        static int LamAlef(char alef) => alef switch { '\u0622' => 0xFEF5, '\u0623' => 0xFEF7, '\u0625' => 0xFEF9, '\u0627' => 0xFEFB, _ => 0 };

        public static string Fix(string str, bool showTashkeel)
        {
            return string.Join("\n", str.Split('\n').Select(line => Reverse(Shape(showTashkeel ? line : new string(line.Where(c => !IsHaraka(c)).ToArray())))));
        }

        static string Shape(string line)
        {
            var result = new StringBuilder();
            for (int i = 0; i < line.Length; i++)
            {
                char c = line[i];
                if (Forms(c) == 0 || c == '\u0640')
                {
                    result.Append(c);
                    continue;
                }
                int previous = i - 1, next = i + 1;
                while (previous >= 0 && IsHaraka(line[previous])) previous--;
                while (next < line.Length && IsHaraka(line[next])) next++;
                bool joinsPrevious = previous >= 0 && Forms(line[previous]) == 4 && Forms(c) > 1;
                if (c == '\u0644' && next < line.Length && LamAlef(line[next]) != 0)
                {
                    result.Append((char)(LamAlef(line[next]) + (joinsPrevious ? 1 : 0)));
                    result.Append(line, i + 1, next - i - 1);
                    i = next;
                    continue;
                }
                bool joinsNext = Forms(c) == 4 && next < line.Length && Forms(line[next]) > 1;
                int form = joinsPrevious && joinsNext ? 3 : joinsPrevious ? 1 : joinsNext ? 2 : 0;
                result.Append((char)(firstForm[c - 0x621] + form));
            }
            return result.ToString();
        }

        static string Reverse(string line)
        {
            var clusters = new List<string>();
            foreach (char c in line)
                if (IsHaraka(c) && clusters.Count > 0) clusters[^1] += c; else clusters.Add(c.ToString());
            clusters.Reverse();
            for (int start = 0; start < clusters.Count; start++)
            {
                int end = start;
                while (end < clusters.Count && char.IsAsciiLetterOrDigit(clusters[end][0])) end++;
                clusters.Reverse(start, end - start);
                start = end;
            }
            return string.Concat(clusters);
        }
    }
}
