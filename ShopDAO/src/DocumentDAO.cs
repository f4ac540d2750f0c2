/*
 * Reads and writes the rows of the documents table that belong to products, turning each row into
 * a DocumentInfo through ReadDocument. Saving picks update or insert by the ID. Deleting works on
 * one document or on all of a product's documents.
 */
using System;
using System.Collections.Generic;
using Npgsql;
using ShopModel;

namespace ShopDAO
{
    public class DocumentDAO : DAOBase
    {
        private static DocumentInfo ReadDocument(NpgsqlDataReader reader)
        {
            DocumentInfo document = new DocumentInfo();
            document.DocumentID = Get<int>(reader, "document_id");
            document.ProductID = Get<int>(reader, "product_id");
            document.FileName = Get<string>(reader, "file_name");
            document.Description = Get<string>(reader, "description");
            return document;
        }

        public List<DocumentInfo> GetDocuments(int ProductID)
        {
            // The documents come back in ID order, so their order stays the same between calls.
            return Query<DocumentInfo>("SELECT * FROM documents WHERE product_id = @p0 ORDER BY document_id", ReadDocument, ProductID);
        }

        /// <summary>Adds the document (DocumentID 0) or changes it.</summary>
        public bool SaveDocument(DocumentInfo d)
        {
            // A positive ID means the row already exists, so it is updated and the result says
            // whether a row matched; 0 or less falls through to an insert.
            if (d.DocumentID > 0)
                return Execute("UPDATE documents SET product_id = @p1, file_name = @p2, description = @p3 WHERE document_id = @p0", d.DocumentID, d.ProductID, d.FileName, d.Description) > 0;
            // RETURNING hands back the generated ID, which is written into the object so the
            // caller sees its new key.
            d.DocumentID = (int)Scalar("INSERT INTO documents (product_id, file_name, description) VALUES (@p0, @p1, @p2) RETURNING document_id", d.ProductID, d.FileName, d.Description);
            return true;
        }

        public DocumentInfo GetDocument(int DocumentID)
        {
            return QueryOne<DocumentInfo>("SELECT * FROM documents WHERE document_id = @p0", ReadDocument, DocumentID);
        }

        public bool DeleteDocument(int DocumentID)
        {
            return Execute("DELETE FROM documents WHERE document_id = @p0", DocumentID) > 0;
        }

        public bool DeleteDocumentsFromDataBase(int ProductID)
        {
            // Returns true whether or not any rows matched.
            Execute("DELETE FROM documents WHERE product_id = @p0", ProductID);
            return true;
        }
    }
}
