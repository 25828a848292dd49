/*
 * Implements the engine's file access on Android in two parts. Read-only files come from the APK
 * assets through the activity's AssetManager, and save data goes to isolated storage in a folder
 * named after the game's AppGuid. The store is opened lazily and held in a static field. Each
 * user-storage call locks on it, creates the folder if it is missing, and reads or writes bytes at
 * an offset, optionally under a byte-range lock. Dispose releases the store, and the next call
 * reopens it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.IO.IsolatedStorage;
using System.Linq;
using Kraken.Core.ErrorManagement;
using Kraken.Core.GameLogic;
using Kraken.Core.Sys;

namespace Kraken.Android.Sys
{
	public class Io : IIo
	{
		private static IsolatedStorageFile _IsolatedStorage;

		public Io()
		{
		}

		public bool Exists(String filename)
		{
			// Only the direct listing of that folder is checked; for example, "maps/level1.bin"
			// lists "maps" and looks for "level1.bin".
			String FileName = Path.GetFileName( filename );
			// Everything before the last "/" is the folder; a bare name with no slash lists the
			// asset root.
			Int32 slashIndex = filename.LastIndexOf( '/' );
			String AssetsOnlyFilename = slashIndex >= 0 ? filename.Substring( 0 , slashIndex ) : "";
			return KrakenActivity.GetAssetManager().List( AssetsOnlyFilename ).Contains( FileName );
		}

		public Stream Open(String filename)
		{
			Stream stream;
			// Any failure to open, not just a missing file, is reported as an ArgumentException
			// with the name, and the original exception is dropped.
			try
			{
				stream = KrakenActivity.GetAssetManager().Open( filename );
			}
			catch(Exception x)
			{
				throw new ArgumentException( "The file was not found - " + filename );
			}

			return stream;
		}


		public byte[] ReadAllBytes(String filename)
		{
			byte[] bytes;
			try
			{
				Stream input = KrakenActivity.GetAssetManager().Open( filename );
				bytes = ReadFully( input );
				input.Close();
				input.Dispose();
			}
			catch(Exception x)
			{
				throw new ArgumentException( "The file was not found - " + filename );
			}

			return bytes;
		}

		/// <summary>
		/// Copies in 16 KB chunks until Read returns 0, so the stream length does not need to be
		/// known.
		/// </summary>
		private byte[] ReadFully(Stream input)
		{
			byte[] buffer = new byte[16 * 1024];
			using( MemoryStream ms = new MemoryStream() )
			{
				int read;
				while( (read = input.Read( buffer , 0 , buffer.Length )) > 0 )
				{
					ms.Write( buffer , 0 , read );
				}

				byte[] array = ms.ToArray();
				ms.Close();
				ms.Dispose();
				return array;
			}
		}

		public Char ConsoleReadKey()
		{
			return (Char)Console.Read();
		}

		public void SaveToUserStorage(String fileIdetifier , byte[] data , Int32 filePosition , Boolean requiresLock = false)
		{
			// Because the field is static, locking on it serializes storage calls across all Io
			// instances.
			if( _IsolatedStorage == null )
				_IsolatedStorage = IsolatedStorageFile.GetUserStoreForAssembly();
			lock( _IsolatedStorage )
			{
				String folder = GameCore.GetInstance().AppGuid.ToString();
				if( !_IsolatedStorage.DirectoryExists( folder ) )
				{
					_IsolatedStorage.CreateDirectory( folder );
				}

				// OpenOrCreate does not truncate, so bytes outside the written range keep their
				// old values, and writing past the end extends the file.
				using( IsolatedStorageFileStream stream = _IsolatedStorage.OpenFile( Path.Combine( folder , fileIdetifier ) , FileMode.OpenOrCreate , FileAccess.ReadWrite , FileShare.ReadWrite ) )
				{
					// The byte-range lock covers exactly the region being written and is released
					// in finally, even if the write fails.
					if( requiresLock )
						stream.Lock( filePosition , data.Length );

					try
					{
						stream.Position = filePosition;
						stream.Write( data , 0 , data.Length );
					}
					catch( Exception e )
					{
						// A failed write (for example storage full) is logged; the callers save
						// from the game and UI threads and expect no exception.
						Logger.Log( Logger.LogType.ERROR , e );
					}
					finally
					{
						if( requiresLock )
							stream.Unlock( filePosition , data.Length );
					}
				}
			}
		}

		public void CleanUserStorageByFilename(String fileStart)
		{
			if( String.IsNullOrEmpty( fileStart ) )
				return;

			if( _IsolatedStorage == null )
				_IsolatedStorage = IsolatedStorageFile.GetUserStoreForAssembly();

			lock( _IsolatedStorage )
			{
				String folder = GameCore.GetInstance().AppGuid.ToString();
				if( !_IsolatedStorage.DirectoryExists( folder ) )
				{
					_IsolatedStorage.CreateDirectory( folder );
				}

				// Lists the GUID folder that the save methods write into.
				String[] fileNames = _IsolatedStorage.GetFileNames( Path.Combine( folder , "*" ) );
				foreach( String fileName in fileNames )
				{
					// A plain prefix match against each file name in the folder.
					if( fileName.StartsWith( fileStart ) )
					{
						_IsolatedStorage.DeleteFile( Path.Combine( folder , fileName ) );
					}
				}
			}
		}

		public byte[] ReadFromUserStorage(String fileIdetifier , Int32 filePosition , Int32 dataLength , Boolean requiresLock = false)
		{
			if( _IsolatedStorage == null )
				_IsolatedStorage = IsolatedStorageFile.GetUserStoreForAssembly();

			// Allocated up front, so if the file is shorter or the read fails, the unread part
			// stays zero and no error reaches the caller. Opening also creates an empty file when
			// none exists.
			byte[] data = new byte[dataLength];

			lock( _IsolatedStorage )
			{
				String folder = GameCore.GetInstance().AppGuid.ToString();
				if( !_IsolatedStorage.DirectoryExists( folder ) )
				{
					_IsolatedStorage.CreateDirectory( folder );
				}

				using( IsolatedStorageFileStream stream = _IsolatedStorage.OpenFile( Path.Combine( folder , fileIdetifier ) , FileMode.OpenOrCreate , FileAccess.ReadWrite , FileShare.ReadWrite ) )
				{
					if( requiresLock )
						stream.Lock( filePosition , dataLength );

					try
					{
						stream.Position = filePosition;
						stream.Read( data , 0 , data.Length );
					}
					catch
					{
					}
					finally
					{
						if( requiresLock )
							stream.Unlock( filePosition , dataLength );
					}
				}
			}

			return data;
		}

		public void Dispose()
		{
			// Clearing the field lets a later storage call create a new store.
			_IsolatedStorage?.Dispose();
			_IsolatedStorage = null;
		}

		/// <summary>
		/// Uses StreamReader's default encoding detection; unlike Open, an exception from a missing
		/// asset is not wrapped.
		/// </summary>
		public String ReadAllText(String filename)
		{
			String text = "";
			using( Stream stream = KrakenActivity.GetAssetManager().Open( filename ) )
			{
				using( StreamReader reader = new StreamReader( stream ) )
				{
					text = reader.ReadToEnd();
				}
			}

			return text;
		}
	}
}
