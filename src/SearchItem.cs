/*
 * Names of the XML elements that a search request may use. ReportInvoice.ParserXml matches the
 * children of inv against these, so the request text must match them exactly, including case.
 */
namespace EldaTec
{
    class SearchItem
    {
        public const string SEARCHTYPE = "SearchType";
        public const string SEARCHBY = "SearchBy";
        public const string CUSTOMERLIST = "CustomerList";
        public const string NUMBERLIST = "NumberList";
        public const string SHIPCUST = "ShipCust";
        public const string CONSCUST = "ConsCust";
        public const string BILLCUST = "BillCust";
        public const string BEGINDATE = "BeginDate";
        public const string ENDDATE = "EndDate";
        public const string FROMPROV = "FromProv";
        public const string TOPROV = "ToProv";
        public const string STATUSTYPE1 = "StatusType1";
        public const string STATUSTYPE2 = "StatusType2";
        public const string SORTORDER1 = "SortOrder1";
        public const string SORTORDER2 = "SortOrder2";
        public const string SORTORDER3 = "SortOrder3";
        public const string ASCDESC = "AscDesc";
        /// <summary>
        /// Spelled RowCout, so a request must use that exact tag.
        /// </summary>
        public const string ROWCOUT = "RowCout";
    }
}
