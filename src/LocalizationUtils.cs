using System;
using System.Linq.Expressions;

public class LocalizationUtils
{

    /// <summary>
    /// The lambda body must be a member access such as () =&gt; field; any other expression makes
    /// the cast throw InvalidCastException.
    /// </summary>
    public static string GetMemberName<T>(Expression<Func<T>> memberExpression)
    {
        MemberExpression expressionBody = (MemberExpression)memberExpression.Body;

        return expressionBody.Member.Name;
    }

    /// <summary>
    /// Return a localizable string based on the Script folder on I2
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="memberExpression"></param>
    /// <returns></returns>
    public static string ReturnStringLocalizedFromVariable<T>(Expression<Func<T>> memberExpression)
    {
        MemberExpression expressionBody = (MemberExpression)memberExpression.Body;

        // Only the member's name is used, so renaming the variable changes the key looked up under
        // the Script folder.
        return "Script/" + expressionBody.Member.Name;
    }

    public static string ReturnScriptedString(string name)
    {
        return "Script/" + name;
    }
}
