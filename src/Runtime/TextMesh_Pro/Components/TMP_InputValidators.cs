/*
 * Two TextMesh Pro input validators. Each takes one typed character, appends it to the text when
 * accepted and moves the caret through the ref pos. TMP_DigitValidator accepts only 0 to 9.
 * TMP_PhoneNumberValidator also accepts only digits, but adds parentheses, a space and a hyphen so
 * that ten digits build the shape (123) 456-7890. Both return the zero character when they refuse
 * input.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;


namespace TMPro
{
    /// <summary>
    /// Validation class for inputs that require a numeric value.
    /// </summary>
    [Serializable]
    public class TMP_DigitValidator : TMP_InputValidator
    {
        // Custom text input validation function
        public override char Validate(ref string text, ref int pos, char ch)
        {
            // Accepted digits are always appended at the end, whatever the caret position was, and
            // pos moves forward by one.
            if (ch >= '0' && ch <= '9')
            {
                text = text + ch;
                pos += 1;
                return ch;
            }

            // Any other character leaves text and pos unchanged.
            return (char)0;
        }
    }


    /// <summary>
    /// Example validation class to use with inputs that take a phone number.
    /// </summary>
    [Serializable]
    public class TMP_PhoneNumberValidator : TMP_InputValidator
    {
        // Custom text input validation function
        public override char Validate(ref string text, ref int pos, char ch)
        {
            Debug.Log("Trying to validate...");

            // Non-digits are refused before any formatting, leaving text and pos untouched.
            if (ch < '0' || ch > '9')
                return (char)0;

            int length = text.Length;

            // Visits every i from 0 to the current length, but text grows only in the case where i
            // equals length. Every earlier case still assigns pos, so the final pos comes from
            // case min(length, 13).
            for (int i = 0; i < length + 1; i++)
            {
                switch (i)
                {
                    // With empty text, "1" becomes "(1" and the caret moves to 2.
                    case 0: // Area Code (###..)            
                        if (i == length)
                            text = "(" + ch;
                        pos = 2;
                        break;
                    case 1:
                        if (i == length)
                            text += ch;
                        pos = 2;
                        break;
                    case 2: // (123###..)
                        if (i == length)
                            text += ch;
                        pos = 3;
                        break;
                    // "(12" plus 3 becomes "(123) " with the caret at 6, after the inserted space.
                    case 3:  // (123) ### -...
                        if (i == length)
                            text += ch + ") ";
                        pos = 6;
                        break;
                    // Cases 4 and 5 cover text cut short of the formatting. For example, "(123"
                    // plus 4 becomes "(123) 4" and "(123)" plus 4 becomes "(123) 4".
                    case 4:
                        if (i == length)
                            text += ") " + ch;
                        pos = 7;
                        break;
                    case 5:
                        if (i == length)
                            text += " " + ch;
                        pos = 7;
                        break;
                    case 6:
                        if (i == length)
                            text += ch;
                        pos = 7;
                        break;
                    case 7: // (123) 456 #...
                        if (i == length)
                            text += ch;
                        pos = 8;
                        break;
                    // "(123) 45" plus 6 becomes "(123) 456-" with the caret at 10, after the
                    // hyphen.
                    case 8:
                        if (i == length)
                            text += ch + "-";
                        pos = 10;
                        break;
                    case 9:
                        if (i == length)
                            text += "-" + ch;
                        pos = 11;
                        break;
                    case 10:
                        if (i == length)
                            text += ch;
                        pos = 11;
                        break;
                    case 11: // (123) 456-78##
                        if (i == length)
                            text += ch;
                        pos = 12;
                        break;
                    case 12: // (123) 456-789#
                        if (i == length)
                            text += ch;
                        pos = 13;
                        break;
                    // The thirteenth character completes the 14-character "(123) 456-7890", with
                    // pos at 14.
                    case 13:  // (123) 456-7890
                        if (i == length)
                            text += ch;
                        pos = 14;
                        break;
                    // At 14 or more characters no case appends, so the text stays the same and pos
                    // stays 14 from case 13.
                    default:
                        break;
                }
            }

            // The digit is returned even when no case appended it.
            return ch;
        }
    }
}
