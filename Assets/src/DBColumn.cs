/*
 * Lists the stored columns as enum members, each tagged with a DbColumn attribute that pairs a
 * column name string with a type string of TEXT, INT or BINARY; in every entry the name string
 * matches the member name.
 */
using UnityEngine;
public enum DBColumn {
	/// <summary>
	/// Members take implicit values 0, 1, 2 and so on in declaration order, so inserting or
	/// reordering entries shifts the number of every later member.
	/// </summary>
	[DbColumn(ColumnName = "username", ColumnType = "TEXT")]
	username,
	[DbColumn(ColumnName = "password", ColumnType = "TEXT")]
	password,
	[DbColumn(ColumnName = "bytes_current", ColumnType = "INT")]
	bytes_current,
	[DbColumn(ColumnName = "icon_name", ColumnType = "TEXT")]
	icon_name,
	/// <summary>
	/// icon_image is the only BINARY column.
	/// </summary>
	[DbColumn(ColumnName = "icon_image", ColumnType = "BINARY")]
	icon_image,
	[DbColumn(ColumnName = "questionID", ColumnType = "INT")]
	questionID,
	[DbColumn(ColumnName = "securityAnswer", ColumnType = "TEXT")]
	securityAnswer,
	//Attempts
	[DbColumn(ColumnName = "attempt_number", ColumnType = "INT")]
	attempt_number,

	//Test
	[DbColumn(ColumnName = "testID", ColumnType = "INT")]
	testID,
	[DbColumn(ColumnName = "testName", ColumnType = "TEXT")]
	testName,
	[DbColumn(ColumnName = "testData", ColumnType = "TEXT")]
	testData,

	//TestManager
	[DbColumn(ColumnName = "testScore", ColumnType = "INT")]
	testScore,
	[DbColumn(ColumnName = "totalAttempts", ColumnType = "INT")]
	totalAttempts,

	//Scrolling
	[DbColumn(ColumnName = "timeLimit", ColumnType = "TEXT")]
	timeLimit,
	[DbColumn(ColumnName = "numQuestions", ColumnType = "TEXT")]
	numQuestions,
	[DbColumn(ColumnName = "subject", ColumnType = "TEXT")]
	subject,
	[DbColumn(ColumnName = "offset", ColumnType = "TEXT")]
	offset,
	[DbColumn(ColumnName = "pageItemListLimit", ColumnType = "INT")]
	pageItemListLimit,
	[DbColumn(ColumnName = "testAuthor", ColumnType = "TEXT")]
	testAuthor

}
