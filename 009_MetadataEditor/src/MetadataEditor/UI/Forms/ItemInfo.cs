using System;

namespace MetadataEditor.UI.Forms
{
	/// <summary>
	/// 선택된 항목을 수정하거나 선택된 항목에 공통적으로 적용될 템플릿을 선택하기 위한
	/// 항목의 정보를 제공합니다.
	/// </summary>
	public class ItemInfo
	{
		/// <summary>
		/// Never null and set only in the constructor.
		/// </summary>
		private object _item;
		/// <summary>
		/// Name and Type start empty and their setters reject null, so neither is ever null. An
		/// empty Type leaves the row ungrouped.
		/// </summary>
		private string _name = String.Empty;
		private string _type = String.Empty;

		/// <summary>
		/// <see cref="ItemInfo"/> 클래스를 초기화합니다.
		/// </summary>
		/// <param name="item">이 항목 정보를 대표하는 객체.</param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="item"/>이(가) <see langword="null" /> 입니다.
		/// </exception>
		public ItemInfo( object item )
		{
			if( item == null )
			{
				throw new ArgumentNullException( "item" );
			}
			Item = item;
		}

		/// <summary>
		/// 이 항목 정보를 대표하는 객체를 가져옵니다.
		/// </summary>
		/// <value>
		/// 이 항목 정보를 대표하는 객체.
		/// </value>
		public object Item
		{
			get { return _item; }
			private set { _item = value; }
		}

		/// <summary>
		/// 이 항목 정보의 이름 혹은 제목을 가져오거나 설정합니다.
		/// </summary>
		/// <value>
		/// 이름 혹은 제목.
		/// </value>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="value"/>으로 <see langword="null"/>이 입력되었습니다.
		/// </exception>
		public string Name
		{
			get { return _name; }
			set
			{
				if( value == null )
				{
					throw new ArgumentNullException( "value" );
				}
				_name = value;
			}
		}

		/// <summary>
		/// 이 항목 정보의 형식을 가져오거나 설정합니다.
		/// </summary>
		/// <value>
		/// 문자열로 표현되는 형식.
		/// </value>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="value"/>으로 <see langword="null"/>이 입력되었습니다.
		/// </exception>
		public string Type
		{
			get { return _type; }
			set
			{
				if( value == null )
				{
					throw new ArgumentNullException( "value" );
				}
				_type = value;
			}
		}

		/// <summary>
		/// 이 항목 정보의 이름을 반환합니다.
		/// </summary>
		/// <returns>
		/// 이 항목 정보의 이름.
		/// </returns>
		public override string ToString()
		{
			// The combo displays and sorts entries by this value.
			return _name;
		}
	}
}
