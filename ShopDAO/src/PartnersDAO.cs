/*
 * Reads and writes the partners table. Both reads turn rows into Partner objects through
 * ReadPartner. Saving either updates an existing row or inserts a new one and copies the generated
 * ID back onto the object.
 */
using System;
using System.Collections.Generic;
using Npgsql;
using ShopModel;

namespace ShopDAO
{
    public class PartnersDAO : DAOBase
    {
        private static Partner ReadPartner(NpgsqlDataReader reader)
        {
            Partner partner = new Partner();
            partner.PartnerID = Get<int>(reader, "partner_id");
            partner.Name = Get<string>(reader, "name");
            partner.Url = Get<string>(reader, "url");
            partner.IsActive = Get<bool>(reader, "is_active");
            return partner;
        }

        public List<Partner> GetPartners(bool onlyActive)
        {
            // With onlyActive false, NOT @p0 is true and every partner is returned; with true,
            // only rows with is_active pass.
            return Query<Partner>("SELECT * FROM partners WHERE is_active OR NOT @p0 ORDER BY partner_id", ReadPartner, onlyActive);
        }

        /// <summary>Adds the partner (PartnerID 0) or changes it; Name is its banner's file name.</summary>
        public bool SavePartner(Partner partner)
        {
            if (partner.PartnerID > 0)
                return Execute("UPDATE partners SET name = @p1, url = @p2, is_active = @p3 WHERE partner_id = @p0", partner.PartnerID, partner.Name, partner.Url, partner.IsActive) > 0;
            // The new row's ID is written back to the partner, so a second save of the same object
            // updates instead of inserting.
            partner.PartnerID = (int)Scalar("INSERT INTO partners (name, url, is_active) VALUES (@p0, @p1, @p2) RETURNING partner_id", partner.Name, partner.Url, partner.IsActive);
            return true;
        }

        public Partner GetPartner(int PartnerId)
        {
            return QueryOne<Partner>("SELECT * FROM partners WHERE partner_id = @p0", ReadPartner, PartnerId);
        }

        public bool DeletePartner(int PartnerId)
        {
            return Execute("DELETE FROM partners WHERE partner_id = @p0", PartnerId) > 0;
        }
    }
}
