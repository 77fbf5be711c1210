/*
 * The result every SDK callback receives: a result code and the text that goes with it.
 */
namespace GardeVio.Common
{
	public class SPGResult
	{
		/// <summary>
		/// 결과 코드 ("0" 성공)
		/// </summary>
		public string Result { get; set; }

		/// <summary>
		/// 결과 부가 정보
		/// </summary>
		public string ExtraValue { get; set; }
	}
}
