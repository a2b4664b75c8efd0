/*
 * Returns the English word for whole numbers 0 through 20 and the plain decimal string for
 * anything else; for example, 7 gives "Seven" and 21 gives "21".
 */
namespace NUtility.Shared
{
    public static class NumberToWord
    {
        public static string Get(int value)
        {
            switch (value)
            {
                case 0: return "Zero";
                case 1: return "One";
                case 2: return "Two";
                case 3: return "Three";
                case 4: return "Four";
                case 5: return "Five";
                case 6: return "Six";
                case 7: return "Seven";
                case 8: return "Eight";
                case 9: return "Nine";
                case 10: return "Ten";
                case 11: return "Eleven";
                case 12: return "Twelve";
                case 13: return "Thirteen";
                case 14: return "Fourteen";
                case 15: return "Fifteen";
                case 16: return "Sixteen";
                case 17: return "Seventeen";
                case 18: return "Eighteen";
                case 19: return "Nineteen";
                case 20: return "Twenty";
            }
            // Values outside 0 to 20, including negatives, fall through to ToString.
            return value.ToString();
        }
    }
}
