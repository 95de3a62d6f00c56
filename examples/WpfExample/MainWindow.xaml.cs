using System.Collections.Generic;
using System.Linq;
using System.Windows;
using TORREBEX.WPF.Controls;

namespace WpfExample
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Customer is chosen by i % 3, so SO001 goes to 华南分公司. Amount is i × 125.5, so SO002 is
        /// 251.0.
        /// </summary>
        private readonly List<Order> orders = Enumerable.Range(1, 23)
            .Select(i => new Order { No = "SO" + i.ToString("000"), Customer = new[] { "华东分公司", "华南分公司", "华北分公司" }[i % 3], Amount = i * 125.5m })
            .ToList();

        public MainWindow()
        {
            InitializeComponent();
            pages.PageIndexChanged += OnPageIndexChanged;
            cities.ItemsSource = new[] { "北京", "上海", "广州", "深圳", "杭州" }
                .Select((name, i) => new City { Code = "C" + i, Name = name }).ToList();
            pages.RecordCount = orders.Count;
            // Page indexes start at 1. The first page is filled directly, without waiting for a
            // PageIndexChanged event.
            ShowPage(1);
        }

        private void ShowPage(int pageIndex)
        {
            int size = (int)pages.PageSize;
            // With 23 orders and a page size of 10, page 3 skips 20 and takes the last 3.
            grid.ItemsSource = orders.Skip((pageIndex - 1) * size).Take(size).ToList();
        }

        private void OnPageIndexChanged(DependencyObject sender, PageIndexChangedEventArgs e)
        {
            ShowPage(e.PageIndex);
        }

        private void OnSaveClick(object sender, RoutedEventArgs e)
        {
            HsMessageBox.Show(this, "金额：" + amount.Value + "，已保存。", "保存", MessageBoxButton.OK);
        }

        public class City
        {
            public string Code { get; set; }
            public string Name { get; set; }
        }

        public class Order
        {
            public string No { get; set; }
            public string Customer { get; set; }
            public decimal Amount { get; set; }
        }
    }
}
