// Stand-in for the game's server: gem purchases. The product list, the birth check, and a purchase in
// two steps: PaymentCreate before the store is asked (refused past the month's cap for the age), then
// PaymentUpdate with the store's receipt, which gives the product's gems and counts its money.
using System;
using System.Linq;
using FFOAPI;

namespace GameServerStandIn
{
	public partial class Api
	{
		/// <summary>Spending caps a month (yen) under 16 and under 20; from 20 there is none.</summary>
		public const int CapUnder16 = 5000;
		public const int CapUnder20 = 10000;

		/// <summary>The user's cap this month; without a birth, the lowest.</summary>
		int MonthlyCap()
		{
			if (user.BirthYear == 0)
			{
				return CapUnder16;
			}
			DateTime now = state.Now();
			int age = (now.Year * 12 + now.Month - (user.BirthYear * 12 + user.BirthMonth)) / 12;
			return age < 16 ? CapUnder16 : age < 20 ? CapUnder20 : int.MaxValue;
		}

		int ChargeThisMonth()
		{
			DateTime now = state.Now();
			return user.Payments.Where(p => p.is_paid && p.paid_at.Year == now.Year && p.paid_at.Month == now.Month).Sum(p => p.money);
		}

		public PaymentListReturn PaymentList()
		{
			return new PaymentListReturn { payment_products = Master.Products.ToArray() };
		}

		public PaymentCheckBirthReturn PaymentCheckBirth()
		{
			return new PaymentCheckBirthReturn { birth = Birth() };
		}

		/// <summary>A purchase to pay: none without a birth; over the cap it is answered as such.</summary>
		public PaymentCreateReturn PaymentCreate()
		{
			PaymentListReturn.PaymentProduct product = Master.Products.FirstOrDefault(p => p.product_id == args.Str("product_id"));
			if (product == null || user.BirthYear == 0)
			{
				return new PaymentCreateReturn();
			}
			if ((long)ChargeThisMonth() + product.money > MonthlyCap())
			{
				return new PaymentCreateReturn { is_birth_payment_over = true };
			}
			var payment = new UserState.Payment { id = state.NextId(), product_id = product.product_id, money = product.money };
			user.Payments.Add(payment);
			return new PaymentCreateReturn { payment_id = payment.id, is_success = true };
		}

		/// <summary>The store's receipt for an unpaid purchase of this user: its gems are given, once.</summary>
		public PaymentUpdateReturn PaymentUpdate()
		{
			int id = args.Int("payment_id");
			string receipt = args.Str("receipt");
			UserState.Payment payment = user.Payments.FirstOrDefault(p => p.id == id && !p.is_paid);
			if (payment == null || !receipt.Contains("\"" + payment.product_id + "\""))
			{
				return new PaymentUpdateReturn { header = Header() };
			}
			PaymentListReturn.PaymentProduct product = Master.Products.First(p => p.product_id == payment.product_id);
			payment.is_paid = true;
			payment.paid_at = state.Now();
			user.paid_gem += product.gem;
			user.gem += product.gem_free;
			return new PaymentUpdateReturn { header = Header(), is_success = true };
		}
	}
}
