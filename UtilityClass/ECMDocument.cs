/*
 * Holds the client-side record of a document and the metadata fields attached to it. ECMDocument
 * keeps a few values in private fields exposed through properties, the rest in public fields, and
 * both Name and Title read and write the same private name. The static extractMetaData parses an
 * XML string and appends ECMDocumentMetaData entries to a list owned by the caller.
 * ECMDocumentMetaData.Copy gives a field-by-field duplicate.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Linq;

namespace UtilityClass {

    #region ECMDocument
    //Creating class with respective properties corresponding to ECM Document.
    public class ECMDocument {
        private string name;
        private DateTime creationDate;
        private string docSize;
        private string authorName;

        public ECMDocument() {
        }
        /// <summary>
        /// Sets the creation date to DateTime.MinValue and author and size to empty strings, so
        /// these read as blank rather than null; revNo is left null.
        /// </summary>
        public ECMDocument(long pid, long nId, string typeCode, string docName, bool isRev) {
            this.projectID = pid;
            this.id = nId;
            this.docTypeCode = typeCode;
            this.name = docName;
            this.creationDate = DateTime.MinValue;
            this.authorName = "";
            this.docSize = "";
            // Size writes the same docSize field, so this repeats the assignment above.
            this.Size = "";
            this.isRevision = isRev;
            this.objectOraseq = "";
            this.objectType = "";
        }

        /// <summary>
        /// Unlike the constructor above, this one sets revNo and size, but leaves objectOraseq and
        /// objectType null.
        /// </summary>
        public ECMDocument(long pid, long nId, string typeCode, string docName, string rev, string dSize, bool isRev) {
            this.projectID = pid;
            this.id = nId;
            this.docTypeCode = typeCode;
            this.name = docName;
            this.creationDate = DateTime.MinValue;
            this.authorName = "";
            this.revNo = rev;
            this.docSize = dSize;
            this.isRevision = isRev;
            this.Size = dSize;
        }
        public long id; //0
        public long projectID; //1
        public string Name { //2
            get { return this.name; }
            set { this.name = value; }
        }
        public string docTypeCode; //5
        public string projectType; //6
        public string revID; //7
        public string revNo; //8
        public string fullName;//9
        public bool isRevision; //10
        public bool isHeadRevision; //11
        public string revCount; //12
        public bool isLocked; //13
        public string lockedBy; //14

        /// <summary>
        /// DisplayName supplies the column or label text that binding components such as grids show
        /// in place of the property name.
        /// </summary>
        [DisplayName("Created By")]
        public string CreatedBy {
            get { return this.authorName; }
            set { this.authorName = value; }
        }

        [DisplayName("Created On")]
        public DateTime CreatedOn {
            get { return this.creationDate; }
            set { this.creationDate = value; }
        }


        public string Size {
            get { return docSize; }
            set { this.docSize = value; }
        }

        //The following are additional elements required for PM RFI's. Originating project is the same projectID above
        public string docSysId; //15
        public bool isLockedBySameUser; //16
        public string download; //17

        public string objectType; //18
        public string objectOraseq; //19

        /// <summary>
        /// Returns four values in fixed order: fullName, the document name (through Title), revNo
        /// and author; any of them may be null, and callers rely on this order.
        /// </summary>
        public List<string> GetPropertyValues() {
            try {
                List<string> props = new List<string>() { fullName, Title, revNo,CreatedBy };
                return props;
            }
            catch (Exception e) {
                Log.WriteLog("ECMDocument", "GetPropertyValues", e.Message + " --Stack Trace-- " + e.StackTrace, LogType.EXCEPTION);
                return null;
            }
        }

   

        /// <summary>
        /// Title is a second accessor over the same name field as Name, so setting either one
        /// changes both.
        /// </summary>
        public string Title { 
            get { return name; } 
            set { name = value; }
        }

        #region Document Metadata
        public List<ECMDocumentMetaData> ecmMetaDataDetails { get; set; }

        /// <summary>
        /// Appends to the list passed in, so the caller owns it and must pass a non-null list. The
        /// list is not cleared first, and any exception is logged and swallowed, so entries added
        /// before a failure stay in it.
        /// </summary>
        public static void extractMetaData(List<ECMDocumentMetaData> ecmDocMetaData, string metaDataString) {
            try {
                XElement metaHeaderElement;
                metaHeaderElement = XElement.Parse(metaDataString);

                // Only direct children of the root named Field are read. For example, a Field with
                // COLUMN C1, TITLE Status and VALUE Open but no TYPE produces ("C1", "Status", "",
                // "Open").
                foreach (XElement fieldElement in metaHeaderElement.Elements("Field")) {
                    if (fieldElement.Element("TITLE") != null && fieldElement.Element("COLUMN") != null) {
                        string column = fieldElement.Element("COLUMN").Value;
                        string title = fieldElement.Element("TITLE").Value;
                        string type = "";
                        if (fieldElement.Element("TYPE") != null) {
                            type = fieldElement.Element("TYPE").Value;
                        }

                        // A Field with no VALUE element is skipped, as is one whose TITLE or
                        // COLUMN text is empty. An empty VALUE is still kept.
                        if (fieldElement.Element("VALUE") != null) {
                            string value = fieldElement.Element("VALUE").Value;
                            if (!string.IsNullOrEmpty(title) && !string.IsNullOrEmpty(column)) {
                                ecmDocMetaData.Add(new ECMDocumentMetaData(column, title, type, value));
                            }
                        }

                    }

                }
            }
            catch (Exception e) {
                Log.WriteLog("ECMDocument", "extractMetaData", e.Message + " --Stack Trace-- " + e.StackTrace, LogType.EXCEPTION);
            }
        }
        #endregion
    }
    #endregion

    public class ECMDocumentMetaData {
        public string ColumnName { get; set; }
        public string Title { get; set; }
        public string ColumnType { get; set; }
        public string Value { get; set; }

        public ECMDocumentMetaData() {
                    
        }

        public ECMDocumentMetaData(string columnName, string title, string columnType, string value) {
            this.ColumnName = columnName;
            this.Title = title;
            this.ColumnType = columnType;
            this.Value = value;
        
        }

        /// <summary>
        /// All four members are immutable strings, so the copy is independent of the original.
        /// </summary>
        public ECMDocumentMetaData Copy() {
            try {
                ECMDocumentMetaData copiedEcmMetaData = new ECMDocumentMetaData();
                copiedEcmMetaData.ColumnName = this.ColumnName;
                copiedEcmMetaData.Title = this.Title;
                copiedEcmMetaData.ColumnType = this.ColumnType;
                copiedEcmMetaData.Value = this.Value;
                return copiedEcmMetaData;
            }
            catch (Exception e) {
                Log.WriteLog("ECMDocument", "Copy", e.Message + " --Stack Trace-- " + e.StackTrace, LogType.EXCEPTION);
                return null;
            }
        }
    }
}
