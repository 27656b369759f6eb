/*
 * Carries two optional integer identifiers; either may be null.
 */
namespace JalviLor.Models.ActionMetadata
{
    using System;

    public class AuthorizedConversionMetadata
    {
        public Nullable<int> IdPripad { get; set; }

        public Nullable<int> IdVPripadDokumentParentSeq { get; set; }
    }
}
