/*
 * Keeps one DirectoryBuffer per IBufferPort and creates it on first Get, so callers passing an
 * equal port share one path buffer.
 */
using System;
using System.Collections.Generic;

namespace BxCommonCode
{
	/// <summary>
	/// ドライバ用バッファ
	/// </summary>
	public class TShadowDirectory
	{
		Dictionary<IBufferPort, DirectoryBuffer> _buffer = new Dictionary<IBufferPort, DirectoryBuffer>();

		/// <summary>
		/// バッファデータ取得：なければ作る。
		/// </summary>
		/// <param name="fp"></param>
		/// <returns></returns>
		public DirectoryBuffer Get(IBufferPort fp)
		{
			foreach (var data in _buffer)
			{
				if (data.Key.Equals(fp))
				{
					return data.Value;
				}
			}

			// Reached only when no stored key equals fp; the new buffer starts empty.
			var entry = new DirectoryBuffer();

			_buffer.Add(fp, entry);

			return entry;
		}

	}
}
