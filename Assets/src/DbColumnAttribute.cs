using System;
/// <summary>
/// Names the table column, and its type, that a DBColumn member stands for.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class DbColumnAttribute : Attribute {
	public string ColumnName { get; set; }
	public string ColumnType { get; set; }
}
