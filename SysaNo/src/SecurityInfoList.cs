/*
 * Keeps a cache of instrument parameters filled from table rows, plus a dictionary that reads and
 * writes itself as XML. Row events go to onAddOrUpdateSecuritiesRow, which finds or creates the
 * entry for the row's board and code under a write lock and copies the row into it; getSecInfo and
 * formatPrice read the same dictionary under a read lock. Each entry derives its price step and
 * number format from its decimal count.
 */
using Atentis.Connection;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace SysaNo
{
    public class SecurityInfo
    {
        public string secBoard;
        public string secCode;
        public string secName;
        public string shortName;
        public int decimals;
        public double priceStep;
        public string priceFormat;
        public DateTime time;
        public double priceMin, priceMax;
        public double lastPrice;
        public double initialMarginBuy, initialMarginSell;
        public const string defPriceFormat = "N0";

        /// <summary>
        /// SECBOARD, SECCODE, SECNAME, SHORTNAME, DECIMALS, MINSTEP, TIME and LAST must exist;
        /// deposit and price-limit columns are optional, and missing deposits count as zero.
        /// </summary>
        public void FillFromDataRow(DataRow row)
        {
            Utils.ConvertType(ref secBoard, row["SECBOARD"]);
            Utils.ConvertType(ref secCode, row["SECCODE"]);
            Utils.ConvertType(ref secName, row["SECNAME"]);
            Utils.ConvertType(ref shortName, row["SHORTNAME"]);
            Utils.ConvertType(ref decimals, row["DECIMALS"]);
            Utils.ConvertType(ref priceStep, row["MINSTEP"]);
            Utils.ConvertType(ref time, row["TIME"]);
            Utils.ConvertType(ref initialMarginBuy,
                row.Table.Columns.Contains( "BUYDEPOSIT" ) ? row[ "BUYDEPOSIT" ] : 0.0 );
            Utils.ConvertType( ref initialMarginSell,
                row.Table.Columns.Contains( "SELLDEPOSIT" ) ? row[ "SELLDEPOSIT" ] : 0.0 );
            // A missing or non-positive step falls back to one unit of the last decimal place: 2
            // decimals give 0.1² = 0.01, 0 decimals give 1.
            if (priceStep <= 0)
            {
                priceStep = Math.Pow(0.1, decimals);
            }
            // -1 marks a price limit the table does not carry.
            priceMax = row.Table.Columns.IndexOf("PRICEMAX") >= 0 ? (double)row["PRICEMAX"] : -1;
            priceMin = row.Table.Columns.IndexOf("PRICEMIN") >= 0 ? (double)row["PRICEMIN"] : -1;
            Utils.ConvertType(ref lastPrice, row["LAST"]);
            // Prices show exactly the instrument's decimals, so 3 gives "N3"; zero or negative
            // decimals print whole numbers.
            if (decimals <= 0)
            {
                priceFormat = defPriceFormat;
            }
            else
            {
                priceFormat = "N" + decimals;
            }
        }
    }

    class SecurityInfoList
    {
        /// <summary>
        /// Both fields are public; the methods here take rwLocker for every access to dict.
        /// </summary>
        public readonly Dictionary<string, SecurityInfo> dict = new Dictionary<string, SecurityInfo>();
        public ReaderWriterLockSlim rwLocker = new ReaderWriterLockSlim();
        /// <summary>
        /// Board "B" and code "C" give "B:C"; the colon keeps "AB","C" apart from "A","BC".
        /// </summary>
        static string keyFor(string secBoard, string secCode)
        {
            return secBoard + ":" + secCode;
        }
        /// <summary>
        /// Looks the instrument up under the read lock; an unknown instrument prints with
        /// whole-number formatting.
        /// </summary>
        public string formatPrice(string secBoard, string secCode, double price)
        {
            SecurityInfo sec_info = getSecInfo(secBoard, secCode);
            if(sec_info != null)
            {
                return price.ToString( sec_info.priceFormat, Config.instance.appearance.NumberFormatInfo );
            }
            return price.ToString( SecurityInfo.defPriceFormat, Config.instance.appearance.NumberFormatInfo );
        }
        /// <summary>
        /// Returns null for an unknown pair. The result is the stored instance, so a later row
        /// update rewrites its fields in place after the read lock is released.
        /// </summary>
        public SecurityInfo getSecInfo(string sec_board, string sec_code)
        {
            SecurityInfo sec_info = null;
            
            rwLocker.EnterReadLock();
            try
            {
                string key = keyFor(sec_board, sec_code);
                if (dict.ContainsKey(key))
                {
                    sec_info = dict[key];
                }
            }
            finally
            {
                rwLocker.ExitReadLock();
            }
            return sec_info;
        }
        /// <summary>
        /// Adds and fills the entry under the write lock, so a reader never gets an entry whose
        /// fields are not set yet.
        /// </summary>
        public void onAddOrUpdateSecuritiesRow( object sender, TableDataEventArgs e )
        {
            DataRow row = e.DataRow;
            SecurityInfo sec_info = null;

            rwLocker.EnterWriteLock();
            try
            {
                string key = keyFor((string)row[ "SECBOARD" ], (string)row[ "SECCODE" ]);
                if (dict.ContainsKey(key))
                {
                    sec_info = dict[key];
                }
                else
                {
                    sec_info = new SecurityInfo();
                    dict.Add(key, sec_info);
                }
                // An existing entry is refilled in place, so references handed out earlier see the
                // new values.
                sec_info.FillFromDataRow(row);
            }
            finally
            {
                rwLocker.ExitWriteLock();
            }
            // Runs after the write lock is released; this ticker map keys on board and code joined
            // without a separator, unlike keyFor.
            Connection.SecUIDtoTicker.TryAdd(sec_info.secBoard + sec_info.secCode, sec_info.shortName);
        }
    }

    // http://stackoverflow.com/questions/973339/why-doesnt-net-include-a-serializable-dictionary/2431209#2431209
    [XmlRoot("dictionary")]
    public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IXmlSerializable
    {
        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// One serializer per closed generic type, shared by all its instances.
        /// </summary>
        private static XmlSerializer keySerializer = new XmlSerializer( typeof( TKey ) );
        private static XmlSerializer valueSerializer = new XmlSerializer( typeof( TValue ) );

        /// <summary>
        /// Expects the reader on the dictionary's element. An empty element is consumed and adds
        /// nothing; otherwise items are read up to the closing tag, which is consumed too. A
        /// duplicate key makes Add throw, leaving pairs read so far in place.
        /// </summary>
        public void ReadXml( XmlReader reader )
        {
            bool wasEmpty = reader.IsEmptyElement;
            reader.Read();

            if ( wasEmpty )
                return;

            while ( reader.NodeType != XmlNodeType.EndElement )
            {
                reader.ReadStartElement("item");

                reader.ReadStartElement( "key" );
                TKey key = (TKey)keySerializer.Deserialize( reader );
                reader.ReadEndElement();

                reader.ReadStartElement( "value" );
                TValue value = (TValue)valueSerializer.Deserialize( reader );
                reader.ReadEndElement();

                this.Add( key, value );

                reader.ReadEndElement();
                // Skips whitespace between items so the loop test sees the next item or the end
                // tag.
                reader.MoveToContent();
            }
            reader.ReadEndElement();
        }

        /// <summary>
        /// Writes only item elements holding key and value; the enclosing element is the caller's,
        /// and ReadXml reads back this shape.
        /// </summary>
        public void WriteXml( XmlWriter writer )
        {
            foreach ( TKey key in this.Keys )
            {
                writer.WriteStartElement("item");

                writer.WriteStartElement( "key" );
                keySerializer.Serialize( writer, key );
                writer.WriteEndElement();

                writer.WriteStartElement( "value" );
                TValue value = this[ key ];
                valueSerializer.Serialize( writer, value );
                writer.WriteEndElement();

                writer.WriteEndElement();
            }
        }
    }
}
