/*
 * Holds one access pass for a presentation, keeping Expiry in UTC with ExpiryLocal as an unmapped
 * local-time view over it.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace SoldeNia.Core.Models
{
    public class PresentationPass
    {
        public string? AccessCode { get; set; }
        public bool HasAudioRoomAccess { get; set; } = true;
        public DateTime Created { get; set; }
        public string Email { get; set; }

        public DateTime? Expiry { get; set; }
        [NotMapped]
        public DateTime? ExpiryLocal
        {
            get => Expiry?.ToLocalTime();
            set
            {
                // Setting a local time stores its UTC equivalent; null clears Expiry.
                Expiry = value?.ToUniversalTime();
            }
        }
        public int Id { get; set; }

        public int PresentationId { get; set; }

    }
}
