using System;
using System.Collections.Generic;

namespace BxCommonCode
{
	/// <summary>
	/// パスとデータ配列のセットを保持
	/// </summary>
	public class DirectoryBuffer
	{
		/// <summary>
		/// Only trailing characters are trimmed, so "dir\/" and "dir" share one entry.
		/// </summary>
		static char[] _trimmChars = new char[] { '\0', '\\', '/' };

		/// <summary>
		/// バッファ：パスをキーにしたインバリアントリスト
		/// </summary>
		SortedList<string, object> _list;

		public DirectoryBuffer()
		{
			_list = new SortedList<string, object>();
		}

		/// <summary>
		/// バッファの内容をすべて消去する
		/// </summary>
		public void Clear()
		{
			_list.Clear();
		}

		/// <summary>
		/// 指定したパスの項目を消去する
		/// </summary>
		public bool Remove(string key)
		{
			return _list.Remove(key.TrimEnd(_trimmChars));
		}


		/// <summary>
		/// アイテムを指定したパスで格納
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="key"></param>
		/// <param name="item"></param>
		public void Add<T>(string key, T[] item)
		{
			// Throws if the trimmed path is already stored.
			_list.Add(key.TrimEnd(_trimmChars), item);
		}

		/// <summary>
		/// ディレクトリ最後に単一ファイルを追加
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="key">ディレクトリ</param>
		/// <param name="file_dir_item">ファイル</param>
		public void AddFile<T>(string key, T file_dir_item)
		{
			key = key.TrimEnd(_trimmChars);

			object value;
			// An absent path stays absent; the file is appended only to an existing array.
			if (_list.TryGetValue(key, out value))
			{
				_list.Remove(key);

				var list = new List<T>((T[])value);
				list.Add(file_dir_item);

				_list.Add(key, list.ToArray());
			}
		}


		/// <summary>
		/// 指定したパスの配列を取得
		/// バッファ内にキーがなければ失敗
		/// </summary>
		public bool TryGetValue<T>(string key, out T[] value)
		{
			object _value;
			if (_list.TryGetValue(key.TrimEnd(_trimmChars), out _value))
			{
				// Throws if the path was stored with another element type.
				value = (T[])_value;
				return true;
			}
			value = null;
			return false;
		}
	}
}
