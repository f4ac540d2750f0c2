using System;
using System.Collections.Generic;
using ShopModel;

namespace ShopDAO
{
    public class DocumentDAO : DAOBase
    {
        public List<DocumentInfo> GetDocuments(int ProductID)
        {
            throw new NotImplementedException();
        }

        public bool SaveDocument(DocumentInfo d)
        {
            throw new NotImplementedException();
        }

        public DocumentInfo GetDocument(int DocumentID)
        {
            throw new NotImplementedException();
        }

        public bool DeleteDocument(int DocumentID)
        {
            throw new NotImplementedException();
        }

        public bool DeleteDocumentsFromDataBase(int ProductID)
        {
            throw new NotImplementedException();
        }
    }
}
