/*
 * Validates one typed character: a digit or comma matches the pattern and is returned, and any
 * other character becomes '\0'.
 */
using System.Text.RegularExpressions;

namespace Garlarel.LiveCanvasModule.CanvasDrawing.InputFields
{
    public static class InputFieldFunctions
    {
        private static Regex FloatSort = new Regex("^[0-9]*(?:\\,[0-9]*)?$");

        public static char MyValidate(char newSymbol)
        {
            if (FloatSort.IsMatch(newSymbol.ToString()))
            {
                return newSymbol;
            }
            else
            {
                return '\0';
            }
        }
    }
}
