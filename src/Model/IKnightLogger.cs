/*
 * Records a knight's lance and shield moves and each damage it takes, marked when critical.
 */
namespace Model
{
	public interface IKnightLogger
	{
		void MoveLance(float val);
		void MoveShield(float val);
		void SetDamage(float amount, bool critical);
	}
}
