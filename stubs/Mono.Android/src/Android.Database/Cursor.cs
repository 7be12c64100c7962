// Stand-in for Android.Database.ICursor and MatrixCursor (Mono.Android): rows of a query, read one at a time.
using System;
using System.Collections.Generic;

namespace Android.Database
{
    public partial interface ICursor : Android.Runtime.IJavaObject
    {
        bool MoveToFirst();

        bool MoveToNext();

        string GetString(int columnIndex);

        long GetLong(int columnIndex);

        void Close();
    }

    /// <summary>A cursor over rows kept in memory.</summary>
    public partial class MatrixCursor : Java.Lang.Object, ICursor
    {
        private readonly List<object[]> _rows = new List<object[]>();

        private int _position = -1;

        public MatrixCursor(string[] columnNames)
        {
        }

        public void AddRow(object[] columnValues) => _rows.Add(columnValues);

        public bool MoveToFirst()
        {
            _position = 0;
            return _rows.Count > 0;
        }

        public bool MoveToNext()
        {
            _position++;
            return _position < _rows.Count;
        }

        public string GetString(int columnIndex) => _rows[_position][columnIndex]?.ToString();

        public long GetLong(int columnIndex) => _rows[_position][columnIndex] is IConvertible value ? value.ToInt64(null) : 0;

        public void Close()
        {
            _rows.Clear();
        }
    }
}
