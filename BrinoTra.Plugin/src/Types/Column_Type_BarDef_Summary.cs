namespace BrinoTra.Plugin.Types
{
     // Column header for the template designer.  This defines how the column should contribute to 
     // the summary line.
     [System.Serializable]
     [System.Xml.Serialization.XmlType(TypeName = "ColumnSummaryType", Namespace="http://schemas.brinotra.example/templateReference/1.2")]
     public enum ColumnSummaryType
     {
        /// <summary>
        /// XML stores the member name, so renaming it breaks saved templates. Keep the explicit
        /// values as they are.
        /// </summary>
        Undefinded = 0,
        Sum = 1,
        Average = 2,
        MayToOctAverage = 3
     };

     // Data type of the values shown in a column.
     [System.Serializable]
     [System.Xml.Serialization.XmlType(Namespace="http://schemas.brinotra.example/templateReference/1.2")]
     public enum ColumnValueDataType
     {
         /// <summary>
         /// Members have implicit values from 0 in declaration order, so insert new ones only at
         /// the end.
         /// </summary>
         DoubleValue,
         PercentValue,
         DollarValue,
         StringValue
     };
 }
