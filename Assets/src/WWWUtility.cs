using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Helpers that the queries share: forms named by DBColumn, the server's boolean answers and icon sprites.
/// </summary>
public static class WWWUtility
{
    /// <summary>
    /// Builds a form whose field names are the members' column names.
    /// </summary>
    /// <param name="dictRequest">The values to send, by column.</param>
    /// <returns></returns>
    public static WWWForm GenerateWebForm(Dictionary<DBColumn, string> dictRequest)
    {
        WWWForm form = new WWWForm();
        foreach (KeyValuePair<DBColumn, string> pair in dictRequest)
            form.AddField(GetColumnString(pair.Key), pair.Value);
        return form;
    }

    /// <summary>
    /// Gets the column name of a DBColumn member.
    /// </summary>
    public static string GetColumnString(DBColumn column)
    {
        return typeof(DBColumn).GetField(column.ToString()).GetCustomAttribute<DbColumnAttribute>().ColumnName;
    }

    /// <summary>
    /// True only when there is no error and the server answered true.
    /// </summary>
    public static bool GetBooleanResult(WWW w)
    {
        bool result;
        return string.IsNullOrEmpty(w.error) && bool.TryParse(w.text.Trim(), out result) && result;
    }

    /// <summary>
    /// Makes a Sprite from image bytes.
    /// </summary>
    public static Sprite SpriteFromBinary(byte[] bytes)
    {
        Texture2D texture = new Texture2D(2, 2);
        texture.LoadImage(bytes);
        return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
    }
}
