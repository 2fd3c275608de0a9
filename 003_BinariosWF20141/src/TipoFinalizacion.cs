/*
 * Names the two ways a transaction can end: commit or rollback.
 */
namespace JalmeRen
{
    public enum TipoFinalizacion { Commit = 0, Rollback = 1 } ;
}
