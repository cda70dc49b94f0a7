/*
 * Keeps one BufferData per IBufferPort and creates it on first Get, so later calls with an equal
 * port return the same instance.
 */
using System;
using System.Collections.Generic;

namespace BxCommonCode
{
	/// <summary>
	/// FileSharkバッファ本体クラス
	/// </summary>
	public class DriverBuffer
	{
		Dictionary<IBufferPort, BufferData> _buffer = new Dictionary<IBufferPort, BufferData>();

		/// <summary>
		/// バッファデータ取得：なければ作る。
		/// </summary>
		/// <param name="fp"></param>
		/// <returns></returns>
		public BufferData Get(IBufferPort fp)
		{
			// Finds the port by a linear Equals scan over all entries.
			foreach (var data in _buffer)
			{
				if (data.Key.Equals(fp))
				{
					return data.Value;
				}
			}

			var entry = new BufferData();

			_buffer.Add(fp, entry);

			return entry;
		}
	}
}
