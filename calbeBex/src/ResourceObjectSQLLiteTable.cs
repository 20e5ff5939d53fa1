/*
 * Serializable record that points at one SQLite table by database path, table name and primary key
 * column name. The empty constructor serves XmlSerializer; the other copies its three arguments
 * unchanged.
 */
using System.Runtime.CompilerServices;
using Microsoft.Win32;
using System.Xml.Serialization;
using System;
using calbeBex.Utilities;

namespace calbeBex
{
    [Serializable]
    public sealed class ResourceObjectSQLLiteTable
    {
        public String DBPath;
        public String TableName;
        public String PrimaryColumnName;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ResourceObjectSQLLiteTable()
        {
            
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ResourceObjectSQLLiteTable(string DBPath, string TableName, string PrimaryColumnName)
        {
            this.DBPath = DBPath;
            this.TableName = TableName;
            this.PrimaryColumnName = PrimaryColumnName;
        }
    }
}
