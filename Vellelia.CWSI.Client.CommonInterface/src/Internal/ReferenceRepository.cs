/*
 * Exposes the calibrator's reference list through the client API, giving each reference an id that
 * is the Base64 of its manufacturer, model and serial number joined by newlines and encoded as
 * UTF-8. Lookups by id decode that string and scan the full list for the first entry whose three
 * fields match, treating null and empty as equal. Conversion in both directions goes through the
 * reference adapter, and each calibrator call runs inside TryExecute, which produces the response.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Text;
using Vellelia.CWSI.Domain.ClientApi.Interfaces;
using Vellelia.CWSI.Domain.CommonApi.Entities;
using Vellelia.CWSI.Infrastructure.Adapter.CommonInterface;
using BxCi = global::BxCommonInterface;

namespace Vellelia.CWSI.Client.CommonInterface.Internal
{
    using CWSI = Vellelia.CWSI.Domain.ClientApi.Entities;

    internal class ReferenceRepository : CalibratorConnection, IReferenceRepository
    {
        private readonly BxCi.IReferences _references;
        private readonly IReferenceAdapter _adapter;

        public ReferenceRepository(BxCi.IReferences references, ICalibrator calibrator)
            : base(calibrator)
        {
            _references = Helpers.Check.NotNull(references, nameof(references));
            _adapter = CommonInterfaceAdapterFactory.GetReferenceAdapter();
        }

        public ICWSIResponse<CWSI.ReferenceCollection> GetReferences()
        {
            TryExecute(() =>
            {
                var refs = _adapter.Adapt(_references.GetReferenceList());

                var collection = new CWSI.ReferenceCollection();

                if (refs != null)
                {
                    // Select is lazy, but AddRange enumerates it at once, so every adapted
                    // reference has its ReferenceId set before the collection is returned.
                    collection.Items.AddRange(refs.Select(r =>
                        {
                            r.ReferenceId = EncodeReferenceId(r);
                            return r;
                        }));
                }

                return collection;
            },
            out var response);

            return response;
        }

        public ICWSIResponse<CWSI.Reference> GetReferenceById(string referenceId)
        {
            TryExecute(() =>
            {
                // Input that is not valid Base64 decodes to three empty fields, so it can match
                // only a reference whose manufacturer, model and serial number are all null or
                // empty.
                var rid = DecodeReferenceId(referenceId);

                var reference = _references.GetReferenceList()
                    .FirstOrDefault(r => StringEqual(r.Manufacturer, rid.Manufacturer) && StringEqual(r.Model, rid.Model) && StringEqual(r.SerialNumber, rid.SerialNumber));

                var found = _adapter.Adapt(reference);
                // The adapter's result is checked for null before the id is set, so a lookup with
                // no match yields a null result.
                if (found != null)
                {
                    found.ReferenceId = EncodeReferenceId(found);
                }

                return found;
            },
            out var response);

            return response;
        }

        public ICWSIResponse AddReference(CWSI.Reference reference)
        {
            TryExecute(() =>
            {
                _references.AddReference(_adapter.Adapt(reference));
            },
            out var response);

            return response;
        }

        public ICWSIResponse UpdateReference(string referenceId, CWSI.Reference reference)
        {
            var rid = DecodeReferenceId(referenceId);

            var oldReference = _references.GetReferenceList()
                .FirstOrDefault(r => StringEqual(r.Manufacturer, rid.Manufacturer) && StringEqual(r.Model, rid.Model) && StringEqual(r.SerialNumber, rid.SerialNumber));
            // The lookup runs before TryExecute, so an unknown id returns NotFound without any
            // update being sent.
            if (oldReference == null)
            {
                return Helpers.Response.New(HttpStatusCode.NotFound, "Reference not found");
            }

            TryExecute(() =>
            {
                var ciReference = _adapter.Adapt(reference);
                // The identity fields are copied from the stored reference, so the update cannot
                // change them and the reference keeps the same id.
                ciReference.Manufacturer = oldReference.Manufacturer;
                ciReference.Model = oldReference.Model;
                ciReference.SerialNumber = oldReference.SerialNumber;
                _references.UpdateReference(ciReference);
            },
            out var response);

            return response;
        }

        public ICWSIResponse UpdateReferences(CWSI.ReferenceCollection referenceCollection)
        {
            TryExecute(() =>
            {
                // Replaces the whole list in one call with whatever the adapter makes of the
                // items; no ids are checked.
                _references.UpdateReferenceList(_adapter.Adapt(referenceCollection.Items));
            },
            out var response);

            return response;
        }

        public ICWSIResponse DeleteReference(string referenceId)
        {
            var rid = DecodeReferenceId(referenceId);

            var referenceToDelete = _references.GetReferenceList()
                .FirstOrDefault(r => StringEqual(r.Manufacturer, rid.Manufacturer) && StringEqual(r.Model, rid.Model) && StringEqual(r.SerialNumber, rid.SerialNumber));
            if (referenceToDelete == null)
            {
                return Helpers.Response.New(HttpStatusCode.NotFound, "Reference not found");
            }

            TryExecute(() =>
            {
                _references.RemoveReference(referenceToDelete);
            },
            out var response);

            return response;
        }

        public ICWSIResponse DeleteReferences()
        {
            TryExecute(() =>
            {
                // Each reference in the list read at the start is removed one call at a time.
                foreach (var reference in _references.GetReferenceList())
                {
                    _references.RemoveReference(reference);
                }

            },
            out var response);

            return response;
        }

        private static string EncodeReferenceId(CWSI.Reference reference)
        {
            // Null fields interpolate as empty text, so null and empty give the same id; for
            // example, manufacturer "A", model "B" and a null serial number become "A\nB\n" before
            // encoding.
            var referenceString = $"{reference.Manufacturer}\n{reference.Model}\n{reference.SerialNumber}";

            return Convert.ToBase64String(Encoding.UTF8.GetBytes(referenceString));
        }

        /// <summary>
        /// Non-Base64 input yields ReferenceId.Empty instead of a FormatException.
        /// </summary>
        private static ReferenceId DecodeReferenceId(string referenceId)
        {
            try
            {
                var referenceBytes = Convert.FromBase64String(referenceId);
                return new ReferenceId(Encoding.UTF8.GetString(referenceBytes));
            }
            catch (FormatException)
            {
                return ReferenceId.Empty;
            }
        }

        private static bool StringEqual(string a, string b)
        {
            // Comparison is ordinal and case-sensitive; for example, (null, "") is true, ("x",
            // null) is false and ("x", "X") is false.
            return !string.IsNullOrEmpty(a) ? string.Equals(a, b) : string.IsNullOrEmpty(b);
        }

        /// <summary>
        /// Holds the newline-split parts of a decoded id, read by position as manufacturer, model
        /// and serial number.
        /// </summary>
        private struct ReferenceId
        {
            private readonly string[] _ids;

            public static ReferenceId Empty
            {
                get
                {
                    // Splitting "\n\n" gives three empty strings, so every property of Empty
                    // returns "".
                    return new ReferenceId("\n\n");
                }
            }

            public ReferenceId(string referenceString)
            {
                _ids = referenceString.Split('\n');
            }

            public string Manufacturer => _ids[0];

            public string Model => _ids[1];

            public string SerialNumber => _ids[2];
        }
    }
}
