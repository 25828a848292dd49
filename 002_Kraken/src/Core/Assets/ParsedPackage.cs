/*
 * Holds a typed list of named values and converts it to and from a Packet. The packet layout is
 * the type string, then the entry count, then a name and a value for each entry. The Packet
 * constructor reads exactly what ToPacket writes, so a package survives a round trip.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kraken.Core;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Sbatman.Serialize;

namespace Kraken.Core.Assets
{
    public class ParsedPackage : Object
    {

        public string Type { get; set; }

        /// <summary>
        /// Names are not checked for uniqueness; with duplicates, GetValue returns the first match.
        /// </summary>
        public List<Tuple<string, object>> Values { get; set; } = new List<Tuple<string, object>>();

        public ParsedPackage( string type )
        {
            Type = type;
        }

        public ParsedPackage( Packet p )
        {
            int offset = 0x00;
            object[] objects = p.GetObjects();
            Type = (string)objects[offset++];
            // Reads the count, then advances the offset twice per entry for its name and value. A
            // packet holding fewer objects than the count implies throws IndexOutOfRangeException.
            int len = (int)objects[offset++];
            for ( int i = 0; i < len; i++ )
            {
                Values.Add( new Tuple<string, object>( (string)objects[offset++], objects[offset++] ) );
            }
        }

        public override void Dispose()
        {
            // A second Dispose returns here without touching Values.
            if ( _Disposed )
                return;
            _Disposed = true;
            Values.Clear();
        }

        /// <summary>
        /// Returns the value of the entry with that name, or null when no entry has that
        /// name.
        /// </summary>
        public object GetValue(string name)
        {
            return Values.FirstOrDefault( a => a.Item1.Equals( name ) )?.Item2;
        }

        public Packet ToPacket()
        {
            Packet p = new Packet( 0x1076, 0x80 );
            p.Add( Type );
            p.Add( Values.Count );
            foreach ( Tuple<string, object> value in Values )
            {
                p.Add( value.Item1 );
                p.AddObject( value.Item2 );
            }
            return p;
        }

    }
}
