/*
 * Converts enum values to the text of their Description attribute, or to their name when there is
 * none, and back.
 */
using System;
using System.ComponentModel;
using System.Reflection;

// Enum description stuffs

internal static class EnumExtensions
{
    internal static string GetDescription(this Enum value)
    {
        DescriptionAttribute attribute = value.GetType()
            .GetField(value.ToString())
            .GetCustomAttribute<DescriptionAttribute>();

        return attribute == null ? value.ToString() : attribute.Description;
    }

    internal static T FromDescription<T>(this string description) where T : Enum
    {
        foreach (T enumValue in Enum.GetValues(typeof(T)))
        {
            // The match is exact and case-sensitive; if two values share a description, the first
            // one returned by Enum.GetValues wins, and no match falls through to the throw.
            if (enumValue.GetDescription() == description)
            {
                return enumValue;
            }
        }

        throw new ArgumentException($"No enum value with description '{description}' found in {typeof(T)}.");
    }
}
