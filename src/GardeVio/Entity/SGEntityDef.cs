/*
 * Holds plain data records passed between the game and the publishing service. Common gathers
 * every field a request might need, from account and device details through coupon, order and item
 * data. Its constructor gives each property a starting value, so no string property begins as
 * null. UserInfo is a smaller record holding just the user ID, type, auth token and key, all
 * starting empty.
 */
namespace GardeVio.Entity
{
	/// <summary>
	/// A single catch-all record: each request sets the fields it uses and leaves the rest at the
	/// constructor defaults.
	/// </summary>
	public class Common
	{
		/// <summary>
		/// 생성자
		/// </summary>
		public Common()
		{
			// Number defaults are not all zero: LeaveType, TokenType and ItemCount start at 1 and
			// UserCash at -1, while GameKey, SnsType, UserGender, EventType and GoodKind start at
			// 0.
			GameKey = 0;
			UserID = string.Empty;
			UserEmail = string.Empty;
			UserType = string.Empty;
			LeaveType = 1;
			// OS and ZoneID are strings that start as "0" rather than empty.
			OS = "0";
			DeviceID = string.Empty;
			AuthToken = string.Empty;
			UniqueKey = string.Empty;
			Password = string.Empty;
			// Going by the TokenType comment, 1 is LOGIN, so a new record starts as a login token.
			TokenType = 1;
			// 0 matches neither SNS value listed on SnsType, which are 1 for Facebook and 2 for
			// Twitter.
			SnsType = 0;
			ReceiveURL = string.Empty;
			ReceiveResult = string.Empty;

			// Starting at -1 lets an unset cash value be told apart from a real zero.
			UserCash = -1;

			IP = "127.0.0.1";
			Location = string.Empty;
			ZoneID = "0";

			UserGender = 0;
			UserName = string.Empty;
			UserBirth = string.Empty;
			UserNation = string.Empty;
			Language = string.Empty;
			UserImg = string.Empty;
			SnsEmail = string.Empty;
			SnsID = string.Empty;

            EventType = 0;
			CharacterName = string.Empty;
			CouponNum = string.Empty;

            GoodKind = 0;
			BonusType = string.Empty;
			OrderNum = string.Empty;
			Amount = string.Empty;

			ItemNo = string.Empty;
			ItemName = string.Empty;
			// ItemCount starts at 1, so a record for a single item needs no change here.
			ItemCount = 1;

			AcptNo = string.Empty;
			ActEncryt = string.Empty;

			// PageName is the only text field whose default is a word.
			PageName = "FORUM";

			ProductID = string.Empty;
		}

		/// <summary>
		/// 게임 Key
		/// </summary>
		public int GameKey { get; set; }

		/// <summary>
		/// 유저 ID
		/// </summary>
		public string UserID { get; set; }

		/// <summary>
		/// 유저 캐시
		/// </summary>
		public int UserCash { get; set; }

		/// <summary>
		/// 유저 패스워드
		/// </summary>
		public string Password { get; set; }

		/// <summary>
		/// 유저 이메일
		/// </summary>
		public string UserEmail { get; set; }

		/// <summary>
		/// 유저 타입
		/// </summary>
		public string UserType { get; set; }

		/// <summary>
		/// 탈퇴 타입
		/// </summary>
		public int LeaveType { get; set; }

		/// <summary>
		/// 운영체재 타입 (Ios/Android/PC/Mac)
		/// </summary>
		public string OS { get; set; }

		/// <summary>
		/// 기기 인증 번호 - UDID/App설치ID/MAC
		/// </summary>
		public string DeviceID { get; set; }

		/// <summary>
		/// 고유 키 검증
		/// </summary>
		public string UniqueKey { get; set; }

        /// <summary>
        /// Auth Token
        /// </summary>
        public string AuthToken { get; set; }

        /// <summary>
        /// Auth Token Type (0:NONE/1:LOGIN/2:INFOMART/3:BANK)
        /// </summary>
        public int TokenType { get; set; }

		/// <summary>
		/// sns type (1:Facebook/2:Twitter)
		/// </summary>
		public int SnsType { get; set; }

        /// <summary>
        /// Receive URL
        /// </summary>
        public string ReceiveURL { get; set; }

        /// <summary>
        /// Receive Result
        /// </summary>
        public string ReceiveResult { get; set; }
        
		/// <summary>
		/// 이용자 IP 주소
		/// </summary>
		public string IP { get; set; }

        /// <summary>
        /// 이용자 국가코드
        /// </summary>
        public string Location { get; set; }

		/// <summary>
		/// 존 ID
		/// </summary>
		public string ZoneID { get; set; }

		/// <summary>
		/// 회원가입 정보( 이름 )
		/// </summary>
		public string UserName { get; set; }

		/// <summary>
		/// 회원가입 정보( 생일 )
		/// </summary>
		public string UserBirth { get; set; }

		/// <summary>
		/// 회원가입 정보( 성별 )
		/// </summary>
		public int UserGender { get; set; }

		/// <summary>
		/// 회원가입 정보( 국적 )
		/// </summary>
		public string UserNation { get; set; }

		/// <summary>
		/// 회원가입 정보( 언어 )
		/// </summary>
		public string Language { get; set; }

		/// <summary>
		/// 회원가입 정보( 이미지 )
		/// </summary>
		public string UserImg { get; set; }

		/// <summary>
		/// SNS User Email
		/// </summary>
		public string SnsEmail { get; set; }

		/// <summary>
		/// Sns User ID
		/// </summary>
		public string SnsID { get; set; }

		/// <summary>
		/// Event Type
		/// </summary>
		public int EventType { get; set; }

		/// <summary>
		/// 캐릭터 명
		/// </summary>
		public string CharacterName { get; set; }

		/// <summary>
		/// 쿠폰번호
		/// </summary>
		public string CouponNum { get; set; }

		/// <summary>
		/// 상품구분
		/// </summary>
		public int GoodKind { get; set; }

		/// <summary>
		/// Bonus Code
		/// </summary>
		public string BonusType { get; set; }

		/// <summary>
		/// 주문번호
		/// </summary>
		public string OrderNum { get; set; }

		/// <summary>
		/// 결제금액
		/// </summary>
		public string Amount { get; set; }

		/// <summary>
		/// 아이템 번호
		/// </summary>
		public string ItemNo { get; set; }

		/// <summary>
		/// 아이템 명
		/// </summary>
		public string ItemName { get; set; }

		/// <summary>
		/// 아이템 개수
		/// </summary>
		public int ItemCount { get; set; }

		/// <summary>
		/// 접수번호
		/// </summary>
		public string AcptNo { get; set; }

		/// <summary>
		/// 영수증 확인 복호화
		/// </summary>
		public string ActEncryt { get; set; }

		/// <summary>
		/// 이용자페이지 타입
		/// </summary>
		public string PageName { get; set; }

		/// <summary>
		/// 상품키
		/// </summary>
		public string ProductID { get; set; }
	}

	/// <summary>
	/// Independent of Common: no code here copies values between the two records.
	/// </summary>
	public class UserInfo
	{
		public UserInfo()
		{
			UserID = string.Empty;
			UserType = string.Empty;
			AuthToken = string.Empty;
			UserKey = string.Empty;
		}

		public string UserID { get; set; }
		public string UserType { get; set; }
		public string AuthToken { get; set; }
		public string UserKey { get; set; }
	}
}
