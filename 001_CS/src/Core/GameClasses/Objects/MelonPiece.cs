/*
 * A flying melon chunk that registers itself for updates and moves in a random straight line while
 * spinning. It disposes of itself once it leaves the given bounds, which also clip its drawing.
 */
using Kraken.Core;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Interfaces;
using Kraken.Core.Layout;
using OpenTK;
using System;

namespace CS.Core.GameClasses.Objects
{
	public class MelonPiece : IUpdateable, System.IDisposable
	{
		public enum PieceType
		{
			CHUNK_01,
			CHUNK_02,
			CHUNK_03,
			NUM_CHUNKS
		}

		/// <summary>
		/// One generator shared by every piece.
		/// </summary>
		private static readonly Random	_Rng		= new Random();

		private readonly Rect			_Bounds;
		private readonly Vector2		_Direction;
		private readonly float			_RotationSpeed;
		private readonly float			_Velocity;

		private Sprite					_Sprite;

		public MelonPiece(Vector2 position, Rect bounds)
		{
			// Each component is drawn from -30 to 29, and the vector is then scaled to length one,
			// so only the direction is random.
			_Direction				= new Vector2( _Rng.Next(-30, 30), _Rng.Next(-30, 30) );
			_Direction.Normalize();
			// Speed is 1500 to 1799 units per second, since Update scales it by the elapsed
			// seconds.
			_Velocity				= _Rng.Next(1500, 1800);
			_Bounds					= bounds;

			PieceType type = (PieceType)_Rng.Next( (int)PieceType.NUM_CHUNKS );
			switch(type)
			{
			case PieceType.CHUNK_01:
				_Sprite = new Sprite( LayoutOrders.GetZValue("TransitionWatermelonPiece"), "Graphics/Transition/Melon_Chunk_01.png");
				break;
			case PieceType.CHUNK_02:
				_Sprite = new Sprite( LayoutOrders.GetZValue("TransitionWatermelonPiece"), "Graphics/Transition/Melon_Chunk_02.png");
				break;
			case PieceType.CHUNK_03:
				_Sprite = new Sprite( LayoutOrders.GetZValue("TransitionWatermelonPiece"), "Graphics/Transition/Melon_Chunk_03.png");
				break;
			default:
				_Sprite = new Sprite( LayoutOrders.GetZValue("TransitionWatermelonPiece"), "Graphics/Transition/Melon_Chunk_01.png");
				break;
			}
			_Sprite.Position			= position;
			_Sprite.HorizontalAlign		= Sprite.HorizontalAlignment.CENTER;
			_Sprite.VerticalAlign		= Sprite.VerticalAlignment.CENTER;
			_Sprite.ClipperState		= true;
			_Sprite.ClipperBounds		= new Vector4((int)_Bounds.X, (int)_Bounds.Y, (int)_Bounds.Width, (int)_Bounds.Height);
			_Sprite.Visible				= true;

			// Rotation added per second, from 1 to 14.
			_RotationSpeed				= _Rng.Next(1, 15);

			// Dispose undoes this registration, so a piece needs no outside owner once it leaves
			// the bounds.
			UpdateService.RegisterUpdateableObject(this);
		}

		public void Dispose()
		{
			_Sprite.Dispose();
			_Sprite						= null;

			UpdateService.UnRegisterUpdateableObject(this);
		}

		public bool CanUpdate()
		{
			return true;
		}

		public void Update(TimeSpan timeSinceUpdate)
		{
			_Sprite.Position			+= _Direction * _Velocity * (float)timeSinceUpdate.TotalSeconds;
			_Sprite.Rotation			+= _RotationSpeed * (float)timeSinceUpdate.TotalSeconds ;

			// Sprites are centred, so half the size is added to test whether the piece is wholly
			// outside. With bounds starting at X 0 and a 100-wide sprite, X must drop below -50.
			if(_Sprite.X + _Sprite.Width / 2 < _Bounds.X ||
				_Sprite.X - _Sprite.Width / 2 > _Bounds.X + _Bounds.Width ||
				_Sprite.Y + _Sprite.Height / 2 < _Bounds.Y ||
				_Sprite.Y - _Sprite.Height / 2 > _Bounds.Y + _Bounds.Height)
			{
				Dispose();
			}
		}
	}
}
