/*
 * Decodes wal2json-style change records for ChangeResultSet. The raw text is handed to a
 * WalJsonClient, the first item with a change kind decides the operation, and FillValues copies
 * column or old-key name and value pairs from every item. NextOperation must run before
 * FillValues, because it sets the items and operation that FillValues reads.
 */
using System;
using EvdeFen.Sql;
using System.Net.NetworkInformation;
using System.Data.Common;
using System.Data.SqlClient;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Net.Security;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using System.Reflection.Emit;
using System.Resources;
using System.Transactions;
using System.Runtime.Versioning;
using System.Runtime.CompilerServices;
using System.Security;

namespace DevOpsConnector
{
    class Wal2JsonDecoder : ChangeDecoder
    {
        #region Fields (2)

        ItemList<DataRow2> items;
        int operation;

        #endregion Fields

        /// <summary>
        /// Only stores the text; all parsing happens in NextOperation.
        /// </summary>
        public override void LoadData(string value)
        {
            this.rawData = value;
        }

        public override int NextOperation()
        {
			// A new client and configuration are created for every record.
			WalJsonClient client = new WalJsonClient(new ConnectionConfig().P());
			client.X(this.rawData, "/json");
            this.items = client.m();
            // Items are checked in order and the first one with a change_kind decides; returning 3
            // when none has one makes ChangeResultSet skip the row.
            for (int i = 0; i < this.items.GetCount(); i++)
            {
                string typeStr = this.items.ItemAt(i).Dz("change_kind");
                if (!StringUtil.QL(typeStr))
                {
                    if (StringUtil.yr(typeStr, "insert"))
                    {
                        this.operation = 0;
                    }
                    else if (StringUtil.yr(typeStr, "update"))
                    {
                        this.operation = 1;
                    }
                    else if (StringUtil.yr(typeStr, "delete"))
                    {
                        this.operation = 2;
                    }
                    else
                    {
                        // An unrecognized kind throws with the raw text attached.
                        throw new System.Exception("Unknown operation type, data: " + this.rawData);
                    }
                    return this.operation;
                }
            }

            return 3;
        }

        public override void FillValues(CacheDictionary<string, string> data)
        {
            // Nothing is added when NextOperation found no items.
            if (this.items == null || this.items.GetCount() == 0)
            {
                return;
            }
            for (int i = 0; i < this.items.GetCount(); i++)
            {
                DataRow2 record = this.items.ItemAt(i);
                if (this.operation != 2)
                {
                    // Inserts and updates take the new column names and values, paired by index.
                    // Unequal counts throw, and null values are left out.
                    int colnameJArrayLen = record.Ut("change_columnnames");
                    int colvalueJArrayLen = record.Ut("change_columnvalues");
                    if (colnameJArrayLen != colvalueJArrayLen)
                    {
                        throw new System.Exception("Failed to parse wal2json result, data" + this.rawData);
                    }
                    for (int j = 0; j < colnameJArrayLen; j++)
                    {
                        string columnName = record.KD("change_columnnames", j);
                        string columnValue = record.KD("change_columnvalues", j);
                        if (columnValue != null)
                        {
                            data.c(columnName, columnValue);
                        }
                    }
                }
                else
                {
                    // Deletes take the old key names and values instead, so a deleted row carries
                    // only its key columns; here values are passed on even when null.
                    int oldCommandkeysKeyNameJArrayLen = record.Ut("change_oldkeys_keynames");
                    int oldCommandkeysKeyValueJArrayLen = record.Ut("change_oldkeys_keyvalues");
                    if (oldCommandkeysKeyNameJArrayLen != oldCommandkeysKeyValueJArrayLen)
                    {
                        throw new System.Exception("Failed to parse wal2json result, data" + this.rawData);
                    }
                    for (int j = 0; j < oldCommandkeysKeyNameJArrayLen; j++)
                    {
                        string columnName = record.KD("change_oldkeys_keynames", j);
                        string columnValue = record.KD("change_oldkeys_keyvalues", j);
                        data.c(columnName, columnValue);
                    }
                }
            }
        }
    };
}
